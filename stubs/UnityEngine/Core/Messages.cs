// Stand-in for the Unity engine's script messages (stubs/): finds Awake, Update, ... by name (any access,
// declared on the type or a base) once per type and keeps compiled delegates; SendMessage lookups are cached too.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Reflection;

namespace UnityEngine
{
    internal sealed class Messages
    {
        private const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

        private static readonly Dictionary<Type, Messages> s_ByType = new Dictionary<Type, Messages>();
        private static readonly Dictionary<(Type, string), (MethodInfo withArg, MethodInfo without)> s_Named =
            new Dictionary<(Type, string), (MethodInfo, MethodInfo)>();

        public readonly Action<Object> Awake, OnEnable, OnDisable, OnDestroy, Update, LateUpdate, FixedUpdate, OnApplicationQuit;
        // Start may return an IEnumerator (then it runs as a coroutine).
        public readonly Func<Object, object> Start;
        public readonly Action<Object, bool> OnApplicationPause;

        public bool HasLoop { get { return Update != null || LateUpdate != null || FixedUpdate != null; } }

        private Messages(Type type)
        {
            Awake = Compile(type, "Awake");
            OnEnable = Compile(type, "OnEnable");
            OnDisable = Compile(type, "OnDisable");
            OnDestroy = Compile(type, "OnDestroy");
            Update = Compile(type, "Update");
            LateUpdate = Compile(type, "LateUpdate");
            FixedUpdate = Compile(type, "FixedUpdate");
            OnApplicationQuit = Compile(type, "OnApplicationQuit");

            MethodInfo start = Find(type, "Start", Type.EmptyTypes);
            if (start != null)
            {
                var target = Expression.Parameter(typeof(Object));
                Expression call = Expression.Call(Expression.Convert(target, start.DeclaringType), start);
                call = start.ReturnType == typeof(IEnumerator)
                    ? Expression.Convert(call, typeof(object))
                    : Expression.Block(call, Expression.Constant(null));
                Start = Expression.Lambda<Func<Object, object>>(call, target).Compile();
            }

            MethodInfo pause = Find(type, "OnApplicationPause", new[] { typeof(bool) });
            if (pause != null)
            {
                var target = Expression.Parameter(typeof(Object));
                var paused = Expression.Parameter(typeof(bool));
                OnApplicationPause = Expression.Lambda<Action<Object, bool>>(
                    Expression.Call(Expression.Convert(target, pause.DeclaringType), pause, paused), target, paused).Compile();
            }
        }

        public static Messages For(Type type)
        {
            if (!s_ByType.TryGetValue(type, out Messages messages))
            {
                messages = new Messages(type);
                s_ByType.Add(type, messages);
            }
            return messages;
        }

        // The most derived declaration (virtual ones dispatch as usual).
        private static MethodInfo Find(Type type, string name, Type[] parameters)
        {
            for (Type t = type; t != null && t != typeof(Object); t = t.BaseType)
            {
                MethodInfo m = t.GetMethod(name, Declared, null, parameters, null);
                if (m != null) return m;
            }
            return null;
        }

        private static Action<Object> Compile(Type type, string name)
        {
            MethodInfo m = Find(type, name, Type.EmptyTypes);
            if (m == null) return null;
            var target = Expression.Parameter(typeof(Object));
            return Expression.Lambda<Action<Object>>(Expression.Call(Expression.Convert(target, m.DeclaringType), m), target).Compile();
        }

        // Calls target's method of that name with value (when it takes one parameter that accepts it)
        // or with no argument; false when the type has no such method.
        public static bool Send(Object target, string name, object value)
        {
            Type type = target.GetType();
            if (!s_Named.TryGetValue((type, name), out var methods))
            {
                MethodInfo withArg = null, without = null;
                for (Type t = type; t != null && t != typeof(Object) && (withArg == null || without == null); t = t.BaseType)
                {
                    foreach (MethodInfo m in t.GetMethods(Declared))
                    {
                        if (m.Name != name) continue;
                        int count = m.GetParameters().Length;
                        if (count == 1 && withArg == null) withArg = m;
                        else if (count == 0 && without == null) without = m;
                    }
                }
                methods = (withArg, without);
                s_Named.Add((type, name), methods);
            }
            MethodInfo method;
            object[] args;
            Type parameter = methods.withArg?.GetParameters()[0].ParameterType;
            if (parameter != null && (value == null ? !parameter.IsValueType : parameter.IsInstanceOfType(value)))
            {
                method = methods.withArg;
                args = new[] { value };
            }
            else if (methods.without != null)
            {
                method = methods.without;
                args = null;
            }
            else
            {
                return false;
            }
            try
            {
                method.Invoke(target, args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException);
            }
            return true;
        }
    }
}
