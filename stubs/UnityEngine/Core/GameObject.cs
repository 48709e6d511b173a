// Stand-in for the Unity engine's GameObject and SendMessageOptions (stubs/): components (AddComponent
// with [RequireComponent]), activation with Awake/OnEnable/OnDisable over the hierarchy, tag, layer, Find, SendMessage.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public enum SendMessageOptions
    {
        RequireReceiver = 0,
        DontRequireReceiver = 1
    }

    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> m_Components = new List<Component>();
        [NonSerialized] private Transform m_Transform;
        [NonSerialized] internal bool m_ActiveSelf = true;
        [NonSerialized] private string m_Tag = "Untagged";
        [NonSerialized] private int m_Layer;
        [NonSerialized] internal bool m_DontDestroyOnLoad;
        // Set while Instantiate assembles a copy: parent changes send no messages then.
        [NonSerialized] internal bool m_Building;

        public GameObject(string name) : this(name, Type.EmptyTypes) { }

        public GameObject(string name, params Type[] components) : this(name, true)
        {
            foreach (Type type in components) AddComponent(type);
        }

        // For Instantiate: the copier adds the components itself, the Transform included.
        internal GameObject(string name, bool withTransform)
        {
            m_Name = name;
            Engine.s_Objects.Add(this);
            if (withTransform) AttachComponent((Component)Engine.CreateInstance(typeof(Transform)));
        }

        public Transform transform { get { return m_Transform; } }

        public GameObject gameObject { get { return this; } }

        /// <summary>
        /// Any string is stored here. Unity throws a UnityException when the tag is not defined in
        /// the Tag Manager.
        /// </summary>
        public string tag { get { return m_Tag; } set { m_Tag = value; } }

        public bool CompareTag(string tag) { return m_Tag == tag; }

        /// <summary>
        /// Any int is stored here. Unity accepts only layers 0 to 31 and logs an error for any
        /// other value.
        /// </summary>
        public int layer { get { return m_Layer; } set { m_Layer = value; } }

        // ---- activation ----

        public bool activeSelf { get { return m_ActiveSelf; } }

        public bool activeInHierarchy
        {
            get
            {
                if (!m_ActiveSelf) return false;
                Transform parent = m_Transform.parent;
                return parent is null || parent.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            // A destroyed object just returns here. In Unity, calling SetActive on a destroyed
            // GameObject throws a MissingReferenceException.
            if (m_ActiveSelf == value || m_Destroyed) return;
            bool was = activeInHierarchy;
            m_ActiveSelf = value;
            if (activeInHierarchy != was) Engine.Refresh(this);
        }

        // Called by Transform.SetParent after the parent changed.
        internal void OnParentChanged(bool wasActiveInHierarchy)
        {
            if (m_Building || m_Destroyed) return;
            if (activeInHierarchy != wasActiveInHierarchy) Engine.Refresh(this);
        }

        // ---- components ----

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        public Component AddComponent(Type componentType)
        {
            if (typeof(Transform).IsAssignableFrom(componentType))
            {
                // Only RectTransform can be added: it takes the Transform's place, pose and children.
                if (componentType.IsInstanceOfType(m_Transform)) return m_Transform;
                var rect = (Transform)Engine.CreateInstance(componentType);
                rect.m_GameObject = this;
                rect.CopyHierarchyFrom(m_Transform);
                m_Transform.m_Destroyed = true;
                m_Components[m_Components.IndexOf(m_Transform)] = rect;
                m_Transform = rect;
                Engine.RefreshComponent(rect);
                return rect;
            }
            // Only m_Type0 of each attribute is added here. Unity also adds the second and third
            // types a RequireComponent names.
            foreach (RequireComponent require in componentType.GetCustomAttributes<RequireComponent>(true))
            {
                Type needed = require.m_Type0;
                if (!needed.IsAbstract && GetComponent(needed) == null) AddComponent(needed);
            }
            var component = (Component)Engine.CreateInstance(componentType);
            AttachComponent(component);
            Engine.RefreshComponent(component);
            return component;
        }

        internal void AttachComponent(Component component)
        {
            component.m_GameObject = this;
            m_Components.Add(component);
            if (component is Transform t) m_Transform = t;
        }

        internal Component GetComponent(Type type)
        {
            foreach (Component c in m_Components)
            {
                if (type.IsInstanceOfType(c)) return c;
            }
            return null;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in m_Components)
            {
                if (c is T t) return t;
            }
            return default;
        }

        public T[] GetComponents<T>()
        {
            var found = new List<T>();
            foreach (Component c in m_Components)
            {
                if (c is T t) found.Add(t);
            }
            return found.ToArray();
        }

        // Depth first from this object; without includeInactive only objects active in the hierarchy.
        public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }

        public T GetComponentInChildren<T>(bool includeInactive)
        {
            var found = new List<T>();
            if (includeInactive || activeInHierarchy) CollectInChildren(this, includeInactive, found, true);
            return found.Count > 0 ? found[0] : default;
        }

        public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }

        public T[] GetComponentsInChildren<T>(bool includeInactive)
        {
            var found = new List<T>();
            if (includeInactive || activeInHierarchy) CollectInChildren(this, includeInactive, found, false);
            return found.ToArray();
        }

        private static bool CollectInChildren<T>(GameObject go, bool includeInactive, List<T> found, bool firstOnly)
        {
            if (!includeInactive && !go.m_ActiveSelf) return false;
            foreach (Component c in go.m_Components)
            {
                if (c is T t)
                {
                    found.Add(t);
                    if (firstOnly) return true;
                }
            }
            Transform tr = go.m_Transform;
            for (int i = 0; i < tr.childCount; i++)
            {
                if (CollectInChildren(tr.GetChild(i).gameObject, includeInactive, found, firstOnly)) return true;
            }
            return false;
        }

        // ---- search (objects active in the hierarchy) ----

        public static GameObject Find(string name)
        {
            // The name is matched only against an object's own name. Unity treats a name
            // containing '/' as a path and walks the hierarchy along it.
            foreach (GameObject go in Engine.s_Objects)
            {
                if (!go.m_Destroyed && go.m_Name == name && go.activeInHierarchy) return go;
            }
            return null;
        }

        public static GameObject FindWithTag(string tag)
        {
            // An unknown tag simply gives null here. Unity throws a UnityException when the tag is
            // not defined.
            foreach (GameObject go in Engine.s_Objects)
            {
                if (!go.m_Destroyed && go.m_Tag == tag && go.activeInHierarchy) return go;
            }
            return null;
        }

        // ---- messages ----

        // Calls the method of that name (any access, with the argument or with none) on every
        // MonoBehaviour of this object, enabled or not; as in Unity, an inactive object gets nothing.
        public void SendMessage(string methodName, object value, SendMessageOptions options)
        {
            if (m_Destroyed || !activeInHierarchy) return;
            bool received = false;
            foreach (Component c in m_Components.ToArray())
            {
                if (c is MonoBehaviour && !c.m_Destroyed) received |= Messages.Send(c, methodName, value);
            }
            if (!received && options == SendMessageOptions.RequireReceiver)
            {
                Debug.LogError("SendMessage " + methodName + " has no receiver!");
            }
        }
    }
}
