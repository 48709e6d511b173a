// Stand-in for the Unity engine's ScriptableObject and Resources (stubs/): CreateInstance sends Awake and
// OnEnable; Resources.Load answers from assets the host registers under their Resources paths.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)CreateInstance(typeof(T));
        }

        public static ScriptableObject CreateInstance(Type type)
        {
            var instance = (ScriptableObject)Engine.CreateInstance(type);
            Init(instance);
            return instance;
        }

        internal static void Init(ScriptableObject instance)
        {
            Messages messages = Messages.For(instance.GetType());
            if (messages.Awake != null) Engine.Send(instance, messages.Awake);
            if (messages.OnEnable != null) Engine.Send(instance, messages.OnEnable);
        }
    }

    public static class Resources
    {
        private static readonly Dictionary<string, Object> s_Assets = new Dictionary<string, Object>();

        // Host API: the asset Resources.Load(path) gives (path without extension, as in Unity).
        public static void Register(string path, Object asset)
        {
            s_Assets[path] = asset;
        }

        public static Object Load(string path)
        {
            return s_Assets.TryGetValue(path, out Object asset) ? asset : null;
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path) as T;
        }
    }
}
