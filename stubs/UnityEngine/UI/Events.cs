// Stand-in for the Unity engine's UnityEvent family (UnityEngine.Events): runtime listeners plus serialized persistent calls.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine.Events
{
    public delegate void UnityAction();
    public delegate void UnityAction<T0>(T0 arg0);

    // One call set up in the scene: a method on a target object, run with the event's arguments
    // when the method takes them, else with none. Instantiate remaps the target to its copy.
    [Serializable]
    internal class PersistentCall
    {
        public Object target;
        public string methodName;
    }

    [Serializable]
    public abstract class UnityEventBase
    {
        [SerializeField] private List<PersistentCall> persistentCalls = new List<PersistentCall>();
        [NonSerialized] private List<Delegate> listeners;

        private List<Delegate> Listeners => listeners ??= new List<Delegate>();

        // Host API (not Unity's: the editor's UnityEventTools does this): adds a call to
        // target.methodName as if it was set up in the inspector.
        public void AddPersistentListener(Object target, string methodName)
        {
            persistentCalls.Add(new PersistentCall { target = target, methodName = methodName });
        }

        public void RemoveAllListeners()
        {
            Listeners.Clear();
        }

        private protected void AddDelegate(Delegate call)
        {
            Listeners.Add(call);
        }

        private protected void RemoveDelegate(Delegate call)
        {
            Listeners.Remove(call);
        }

        // Invoke runs these first, then the runtime listeners as they were when Invoke began.
        private protected void InvokePersistent(Type[] argTypes, object[] args)
        {
            foreach (var call in persistentCalls.ToArray())
            {
                if (call.target == null) continue;
                const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
                var type = call.target.GetType();
                var method = type.GetMethod(call.methodName, flags, null, argTypes, null);
                if (method != null)
                {
                    method.Invoke(call.target, BindingFlags.DoNotWrapExceptions, null, args, null);
                    continue;
                }
                method = type.GetMethod(call.methodName, flags, null, Type.EmptyTypes, null);
                if (method == null)
                    throw new MissingMethodException(type.Name, call.methodName);
                method.Invoke(call.target, BindingFlags.DoNotWrapExceptions, null, null, null);
            }
        }

        private protected Delegate[] RuntimeListeners() => Listeners.ToArray();
    }

    [Serializable]
    public class UnityEvent : UnityEventBase
    {
        public void AddListener(UnityAction call) => AddDelegate(call);
        public void RemoveListener(UnityAction call) => RemoveDelegate(call);
        public void Invoke()
        {
            InvokePersistent(Type.EmptyTypes, null);
            foreach (UnityAction call in RuntimeListeners()) call();
        }
    }

    [Serializable]
    public abstract class UnityEvent<T0> : UnityEventBase
    {
        public void AddListener(UnityAction<T0> call) => AddDelegate(call);
        public void RemoveListener(UnityAction<T0> call) => RemoveDelegate(call);
        public void Invoke(T0 arg0)
        {
            InvokePersistent(new[] { typeof(T0) }, new object[] { arg0 });
            foreach (UnityAction<T0> call in RuntimeListeners()) call(arg0);
        }
    }
}
