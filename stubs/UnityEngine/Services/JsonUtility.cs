// Stand-in for the Unity engine's JsonUtility (stubs/): handed on to Newtonsoft.Json, writing what
// Unity serialises: public and [SerializeField] fields of serializable types, no properties,
// no dictionaries, no engine object references; ISerializationCallbackReceiver is honoured.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    public interface ISerializationCallbackReceiver
    {
        void OnBeforeSerialize();
        void OnAfterDeserialize();
    }

    public static class JsonUtility
    {
        class UnityFieldResolver : DefaultContractResolver
        {
            protected override List<MemberInfo> GetSerializableMembers(Type objectType)
            {
                var fields = new List<MemberInfo>();
                for (var t = objectType; t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType)
                    fields.AddRange(t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .Where(f => (f.IsPublic || f.IsDefined(typeof(SerializeField), false))
                            && !f.IsNotSerialized && !f.IsInitOnly && IsSerializable(f.FieldType)));
                return fields;
            }

            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                var property = base.CreateProperty(member, memberSerialization);
                property.Readable = property.Writable = true;
                return property;
            }

            protected override JsonObjectContract CreateObjectContract(Type objectType)
            {
                var contract = base.CreateObjectContract(objectType);
                if (typeof(ISerializationCallbackReceiver).IsAssignableFrom(objectType))
                {
                    contract.OnSerializingCallbacks.Add((o, c) => ((ISerializationCallbackReceiver)o).OnBeforeSerialize());
                    contract.OnDeserializedCallbacks.Add((o, c) => ((ISerializationCallbackReceiver)o).OnAfterDeserialize());
                }
                // Like Unity: a constructor without parameters when there is one (public or not), else none at all.
                var constructor = objectType.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
                contract.DefaultCreator = constructor != null || objectType.IsValueType
                    ? () => Activator.CreateInstance(objectType, true)
                    : () => RuntimeHelpers.GetUninitializedObject(objectType);
                contract.DefaultCreatorNonPublic = false;
                return contract;
            }

            static bool IsSerializable(Type type)
            {
                // Nested arrays or lists pass this check recursively and get written here, whereas
                // Unity's serializer skips them.
                if (type.IsArray) return IsSerializable(type.GetElementType());
                if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>))
                    return IsSerializable(type.GetGenericArguments()[0]);
                if (typeof(Object).IsAssignableFrom(type) || typeof(Delegate).IsAssignableFrom(type)) return false;
                if (type.IsPrimitive || type.IsEnum || type == typeof(string)) return true;
                if (typeof(IEnumerable).IsAssignableFrom(type)) return false;
                return type.IsSerializable || type.Namespace == "UnityEngine";
            }
        }

        static readonly JsonSerializerSettings settings = new JsonSerializerSettings
        {
            ContractResolver = new UnityFieldResolver(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
        };

        public static string ToJson(object obj)
        {
            return obj == null ? "" : JsonConvert.SerializeObject(obj, settings);
        }

        public static T FromJson<T>(string json)
        {
            // A null json throws here. Unity gives default for null or empty text, and it refuses
            // MonoBehaviour and ScriptableObject types, which this stub does not check.
            return JsonConvert.DeserializeObject<T>(json, settings);
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            // A null json throws here, whereas Unity returns without changing the object when the
            // text is null or empty.
            JsonConvert.PopulateObject(json, objectToOverwrite, settings);
        }
    }
}
