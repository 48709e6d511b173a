// Stand-in for the Unity engine's Object (stubs/): name, instance id, a destroyed object compares equal
// to null, Instantiate (deep copy, see Cloner.cs), Destroy at the end of the frame, DontDestroyOnLoad, FindObjectOfType.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        private static int s_NextInstanceID;

        [NonSerialized] private readonly int m_InstanceID = ++s_NextInstanceID;
        [NonSerialized] internal string m_Name = "";
        [NonSerialized] internal bool m_Destroyed;
        [NonSerialized] internal bool m_DestroyPending;

        // A component's name is its GameObject's name, as in Unity.
        public string name
        {
            get { return this is Component c ? c.m_GameObject.m_Name : m_Name; }
            set
            {
                if (this is Component c) c.m_GameObject.m_Name = value;
                else m_Name = value;
            }
        }

        public int GetInstanceID() { return m_InstanceID; }

        public override string ToString()
        {
            return m_Destroyed ? "null" : name + " (" + GetType().FullName + ")";
        }

        public override bool Equals(object other) { return other is Object o && this == o; }

        public override int GetHashCode() { return m_InstanceID; }

        private static bool IsAlive(Object o) { return o is not null && !o.m_Destroyed; }

        public static implicit operator bool(Object exists) { return IsAlive(exists); }

        public static bool operator ==(Object x, Object y)
        {
            if (x is null) return !IsAlive(y);
            if (y is null) return !IsAlive(x);
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y) { return !(x == y); }

        // ---- Instantiate: the clone gets the original's local pose under the given parent (or its
        // world pose at the root), or the given world position and rotation. ----

        public static Object Instantiate(Object original)
        {
            return Cloner.Clone(original, null, true, null, null);
        }

        public static Object Instantiate(Object original, Transform parent)
        {
            return Cloner.Clone(original, parent, false, null, null);
        }

        public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace)
        {
            return Cloner.Clone(original, parent, instantiateInWorldSpace, null, null);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Cloner.Clone(original, null, true, position, rotation);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent)
        {
            return Cloner.Clone(original, parent, true, position, rotation);
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Instantiate((Object)original);
        }

        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Instantiate((Object)original, parent);
        }

        public static T Instantiate<T>(T original, Transform parent, bool worldPositionStays) where T : Object
        {
            return (T)Instantiate((Object)original, parent, worldPositionStays);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Instantiate((Object)original, position, rotation);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            return (T)Instantiate((Object)original, position, rotation, parent);
        }

        // ---- destruction ----

        // Destroyed after LateUpdate of the current frame (or of the next one, when called between frames).
        public static void Destroy(Object obj)
        {
            if (!IsAlive(obj) || obj.m_DestroyPending) return;
            obj.m_DestroyPending = true;
            Engine.s_PendingDestroy.Add(obj);
        }

        public static void DestroyImmediate(Object obj)
        {
            if (IsAlive(obj)) Engine.DestroyNow(obj);
        }

        // A root object so marked (with its children) survives SceneManager.LoadScene; as in Unity,
        // the mark does nothing on a child.
        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            if (go != null) go.m_DontDestroyOnLoad = true;
        }

        // ---- search (components on GameObjects active in the hierarchy) ----

        public static T FindObjectOfType<T>() where T : Object
        {
            return (T)FindObjectOfType(typeof(T));
        }

        public static Object FindObjectOfType(Type type)
        {
            foreach (GameObject go in Engine.s_Objects)
            {
                if (go.m_Destroyed) continue;
                if (type.IsInstanceOfType(go) && go.activeInHierarchy) return go;
                foreach (Component c in go.m_Components)
                {
                    if (type.IsInstanceOfType(c) && go.activeInHierarchy) return c;
                }
            }
            return null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            var found = new List<T>();
            foreach (GameObject go in Engine.s_Objects)
            {
                if (go.m_Destroyed || !go.activeInHierarchy) continue;
                if (go is T g) found.Add(g);
                foreach (Component c in go.m_Components)
                {
                    if (c is T t) found.Add(t);
                }
            }
            return found.ToArray();
        }
    }
}
