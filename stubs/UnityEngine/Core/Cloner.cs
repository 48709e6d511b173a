// Stand-in for the Unity engine's Instantiate copy (stubs/): copies a hierarchy and the fields of its
// components, references inside the copy remapped to the copies; Awake/OnEnable run once all is set.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
    internal static class Cloner
    {
        private static readonly Dictionary<Type, FieldInfo[]> s_Fields = new Dictionary<Type, FieldInfo[]>();
        private static readonly Assembly s_Engine = typeof(Object).Assembly;
        private static readonly Assembly s_System = typeof(object).Assembly;
        // CopyValue's answer for a value that is not copied: the copy keeps its own.
        private static readonly object Keep = new object();

        public static Object Clone(Object original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation)
        {
            if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
            var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                // An asset (ScriptableObject, Material, ...): a field copy of it alone.
                var asset = (Object)Engine.CreateInstance(original.GetType());
                map.Add(original, asset);
                CopyFields(original, asset, map);
                asset.name = original.name + "(Clone)";
                if (asset is ScriptableObject so) ScriptableObject.Init(so);
                return asset;
            }

            var copies = new List<GameObject>();
            var pairs = new List<(Component from, Component to)>();
            CreateCopies(source, map, copies, pairs);
            foreach (var (from, to) in pairs) CopyFields(from, to, map);
            GameObject root = copies[0];
            root.name = source.name + "(Clone)";

            // The copied root still points at the original's parent.
            Transform rt = root.transform, st = source.transform;
            rt.Link(null);
            if (position.HasValue)
            {
                rt.SetParent(parent, false);
                rt.position = position.Value;
                rt.rotation = rotation.Value;
            }
            else if (parent == null || worldPositionStays)
            {
                rt.position = st.position;
                rt.rotation = st.rotation;
                rt.SetParent(parent, true);
            }
            else
            {
                rt.SetParent(parent, false);
            }

            foreach (GameObject go in copies) go.m_Building = false;
            Engine.Refresh(root);
            return original is GameObject ? root : (Object)map[original];
        }

        private static GameObject CreateCopies(GameObject from, Dictionary<object, object> map,
            List<GameObject> copies, List<(Component, Component)> pairs)
        {
            var to = new GameObject(from.name, false)
            {
                m_Building = true, m_ActiveSelf = from.activeSelf, tag = from.tag, layer = from.layer
            };
            map.Add(from, to);
            copies.Add(to);
            foreach (Component c in from.m_Components)
            {
                var copy = (Component)Engine.CreateInstance(c.GetType());
                to.AttachComponent(copy);
                map.Add(c, copy);
                pairs.Add((c, copy));
            }
            Transform t = from.transform;
            for (int i = 0; i < t.childCount; i++) CreateCopies(t.GetChild(i).gameObject, map, copies, pairs);
            return to;
        }

        private static void CopyFields(object from, object to, Dictionary<object, object> map)
        {
            foreach (FieldInfo f in FieldsOf(from.GetType()))
            {
                object value = CopyValue(f.GetValue(from), map);
                if (value != Keep) f.SetValue(to, value);
            }
        }

        // Per rule: Object in the copy -> its copy, other Object -> same; values and strings as they are;
        // arrays and List<T> -> new ones; other [Serializable] classes -> new instances, fields copied.
        private static object CopyValue(object value, Dictionary<object, object> map)
        {
            // A null field of a [Serializable] class stays null in the copy here. Unity's
            // serializer does not keep null for such classes, so in Unity the clone's field gets a
            // new default instance.
            if (value == null) return null;
            if (map.TryGetValue(value, out object copied)) return copied;
            if (value is Object || value is string || value is Delegate) return value;
            Type type = value.GetType();
            if (type.IsValueType) return value;
            if (value is Array array)
            {
                if (array.Rank != 1) return value;
                Array newArray = Array.CreateInstance(type.GetElementType(), array.Length);
                map.Add(value, newArray);
                for (int i = 0; i < array.Length; i++) newArray.SetValue(CopyValue(array.GetValue(i), map), i);
                return newArray;
            }
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
            {
                var newList = (IList)Activator.CreateInstance(type);
                map.Add(value, newList);
                foreach (object item in (IList)value) newList.Add(CopyValue(item, map));
                return newList;
            }
            // Other framework collections (Dictionary, ...) are not serialized, as in Unity.
            if (!IsSerializable(type) || type.Assembly == s_System) return Keep;
            object instance = type.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes) != null
                ? Activator.CreateInstance(type, true)
                : RuntimeHelpers.GetUninitializedObject(type);
            // Mapping the source instance means two fields that share one [Serializable] object
            // also share one copy, and a cycle ends at the first repeat. Unity copies such objects
            // inline, so there each field gets its own instance, and nesting stops at a fixed
            // depth limit.
            map.Add(value, instance);
            CopyFields(value, instance, map);
            return instance;
        }

        // Engine stand-in types: every instance field not [NonSerialized]. Scripts: the fields Unity
        // serializes (public or [SerializeField], not readonly, of a type Unity serializes).
        private static FieldInfo[] FieldsOf(Type type)
        {
            if (s_Fields.TryGetValue(type, out FieldInfo[] cached)) return cached;
            var fields = new List<FieldInfo>();
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                bool engine = t.Assembly == s_Engine;
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (f.IsDefined(typeof(NonSerializedAttribute), false)) continue;
                    if (engine || (!f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField))) && IsSerialized(f.FieldType)))
                    {
                        fields.Add(f);
                    }
                }
            }
            cached = fields.ToArray();
            s_Fields.Add(type, cached);
            return cached;
        }

        private static bool IsSerialized(Type type)
        {
            if (type.IsPrimitive || type.IsEnum || type == typeof(string) || typeof(Object).IsAssignableFrom(type)) return true;
            // Arrays and lists whose elements are themselves arrays or lists pass this check and
            // are copied, but Unity serializes neither jagged arrays nor lists of lists.
            if (type.IsArray) return type.GetArrayRank() == 1 && IsSerialized(type.GetElementType());
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>)) return IsSerialized(type.GetGenericArguments()[0]);
            if (typeof(Delegate).IsAssignableFrom(type) || type.Assembly == s_System) return false;
            return type.Assembly == s_Engine || (IsSerializable(type) && !type.IsAbstract);
        }

        private static bool IsSerializable(Type type)
        {
            return type.IsDefined(typeof(SerializableAttribute), false);
        }
    }
}
