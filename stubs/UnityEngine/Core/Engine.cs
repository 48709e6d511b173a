// Host API of the Unity engine stand-in (stubs/), not a Unity type: the player loop (Step/Advance),
// the registries of live objects, the lifecycle messages, destruction, scene reload, output lines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        // Unscaled seconds per frame.
        public static float FrameTime = 1f / 60f;

        public static TextWriter Out = Console.Out;

        public static string SaveFolder = System.Environment.GetEnvironmentVariable("GAME_SAVE_DIR")
            ?? Path.Combine(Directory.GetCurrentDirectory(), "save");

        // Builds the scene again after SceneManager.LoadScene has destroyed the old one.
        public static Action SceneBuilder;

        // Every GameObject not yet destroyed (destroyed ones are dropped after each frame).
        internal static readonly List<GameObject> s_Objects = new List<GameObject>();
        internal static readonly List<Object> s_PendingDestroy = new List<Object>();
        internal static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
        // Components waiting for Start, and the live ones that have Update, LateUpdate or FixedUpdate.
        private static readonly List<Component> s_PendingStart = new List<Component>();
        private static readonly List<Component> s_Loop = new List<Component>();
        internal static string s_PendingScene;

        // One line for the outside world (a sound played, a url opened, ...).
        public static void Print(string line)
        {
            Out.WriteLine(line);
        }

        // ---- the player loop ----

        public static void Step()
        {
            s_Loop.RemoveAll(Unlist);

            Time.s_UnscaledDeltaTime = FrameTime;
            // Unlike Unity, the frame step is not clamped to Time.maximumDeltaTime. With a large
            // FrameTime or timeScale, the fixed-step loop below therefore runs as many steps as it
            // takes to catch up, with no cap.
            Time.s_DeltaTime = FrameTime * Time.timeScale;
            Time.s_UnscaledTime += FrameTime;
            Time.s_Time += Time.s_DeltaTime;

            while (Time.s_FixedTime + Time.fixedDeltaTime <= Time.s_Time + Time.Epsilon)
            {
                Time.s_FixedTime += Time.fixedDeltaTime;
                Time.s_InFixedStep = true;
                try
                {
                    RunLoop(m => m.FixedUpdate);
                    int count = s_Coroutines.Count;
                    for (int i = 0; i < count; i++)
                    {
                        // Routines waiting on WaitForFixedUpdate resume here, before
                        // Physics.Simulate has run for this step. In Unity they resume only after
                        // that fixed step's physics update and collision messages.
                        if (s_Coroutines[i].WaitsForFixedUpdate) s_Coroutines[i].Resume();
                    }
                    Physics.Simulate(Time.fixedDeltaTime);
                }
                finally
                {
                    Time.s_InFixedStep = false;
                }
            }

            Input.NextFrame();
            RunStarts();
            RunLoop(m => m.Update);
            RunCoroutines();
            RunLoop(m => m.LateUpdate);

            for (int i = 0; i < s_PendingDestroy.Count; i++) DestroyNow(s_PendingDestroy[i]);
            s_PendingDestroy.Clear();
            if (s_PendingScene != null) LoadScene();
            s_Objects.RemoveAll(go => go.m_Destroyed);
            Time.frameCount++;
        }

        private static bool Unlist(Component c)
        {
            if (c.m_Live) return false;
            c.m_Listed = false;
            return true;
        }

        // Runs frames until that much unscaled game time has passed.
        public static void Advance(float seconds)
        {
            int frames = (int)Math.Ceiling(seconds / FrameTime - 1e-4);
            for (int i = 0; i < frames; i++) Step();
        }

        private static void RunLoop(Func<Messages, Action<Object>> pick)
        {
            int count = s_Loop.Count;
            for (int i = 0; i < count; i++)
            {
                Component c = s_Loop[i];
                if (!c.m_Live || !c.m_Started) continue;
                Action<Object> message = pick(c.Messages);
                if (message != null) Send(c, message);
            }
        }

        // Start for every live component that has not had it, those made meanwhile included.
        private static void RunStarts()
        {
            for (int i = 0; i < s_PendingStart.Count; i++)
            {
                Component c = s_PendingStart[i];
                c.m_StartPending = false;
                if (!c.m_Live || c.m_Started) continue;
                c.m_Started = true;
                Func<Object, object> start = c.Messages.Start;
                if (start == null) continue;
                object routine = null;
                try
                {
                    routine = start(c);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
                if (routine is IEnumerator coroutine && c is MonoBehaviour mb) mb.StartCoroutine(coroutine);
            }
            s_PendingStart.Clear();
        }

        private static void RunCoroutines()
        {
            int count = s_Coroutines.Count;
            for (int i = 0; i < count; i++)
            {
                if (s_Coroutines[i].IsReady) s_Coroutines[i].Resume();
            }
            s_Coroutines.RemoveAll(co => co.m_Done);
        }

        internal static void Send(Object target, Action<Object> message)
        {
            try
            {
                message(target);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
        }

        // ---- lifecycle: Awake on the first activation, OnEnable/OnDisable as a component goes live or not ----

        internal static object CreateInstance(Type type)
        {
            return Activator.CreateInstance(type, true);
        }

        // Brings an object and its children in line with their activity in the hierarchy.
        internal static void Refresh(GameObject go)
        {
            for (int i = 0; i < go.m_Components.Count; i++) RefreshComponent(go.m_Components[i]);
            Transform t = go.transform;
            var children = new GameObject[t.childCount];
            for (int i = 0; i < children.Length; i++) children[i] = t.GetChild(i).gameObject;
            foreach (GameObject child in children)
            {
                if (!child.m_Destroyed) Refresh(child);
            }
        }

        internal static void RefreshComponent(Component c)
        {
            if (c.m_Destroyed || c.m_GameObject.m_Building) return;
            Messages messages = c.Messages;
            bool active = c.m_GameObject.activeInHierarchy;
            if (active && !c.m_Awoken)
            {
                c.m_Awoken = true;
                if (messages.Awake != null) Send(c, messages.Awake);
                if (c.m_Destroyed) return;
                active = c.m_GameObject.activeInHierarchy;
            }
            bool on = active && (!(c is Behaviour b) || b.enabled);
            if (on && !c.m_Live)
            {
                c.m_Live = true;
                if (!c.m_Started && !c.m_StartPending)
                {
                    c.m_StartPending = true;
                    s_PendingStart.Add(c);
                }
                if (messages.HasLoop && !c.m_Listed)
                {
                    c.m_Listed = true;
                    s_Loop.Add(c);
                }
                if (messages.OnEnable != null) Send(c, messages.OnEnable);
            }
            else if (!on && c.m_Live)
            {
                c.m_Live = false;
                if (messages.OnDisable != null) Send(c, messages.OnDisable);
            }
            if (!active && c is MonoBehaviour mb) mb.StopAllCoroutines();
        }

        // ---- destruction ----

        internal static void DestroyNow(Object obj)
        {
            if (obj.m_Destroyed) return;
            if (obj is GameObject go)
            {
                var all = new List<GameObject>();
                Collect(go, all);
                foreach (GameObject g in all)
                {
                    foreach (Component c in g.m_Components.ToArray()) Disable(c);
                }
                foreach (GameObject g in all)
                {
                    foreach (Component c in g.m_Components.ToArray()) SendDestroy(c);
                }
                foreach (GameObject g in all)
                {
                    g.m_Destroyed = true;
                    foreach (Component c in g.m_Components) c.m_Destroyed = true;
                }
                go.transform.Link(null);
            }
            else if (obj is Component c)
            {
                if (c is Transform)
                {
                    Debug.LogError("Destroying the Transform component is not permitted. Destroy the GameObject instead.");
                    return;
                }
                Disable(c);
                SendDestroy(c);
                c.m_Destroyed = true;
                c.m_GameObject.m_Components.Remove(c);
            }
            else
            {
                Messages messages = Messages.For(obj.GetType());
                if (messages.OnDisable != null) Send(obj, messages.OnDisable);
                if (messages.OnDestroy != null) Send(obj, messages.OnDestroy);
                obj.m_Destroyed = true;
            }
        }

        private static void Collect(GameObject go, List<GameObject> all)
        {
            all.Add(go);
            Transform t = go.transform;
            for (int i = 0; i < t.childCount; i++) Collect(t.GetChild(i).gameObject, all);
        }

        private static void Disable(Component c)
        {
            if (c.m_Live)
            {
                c.m_Live = false;
                Action<Object> onDisable = c.Messages.OnDisable;
                if (onDisable != null) Send(c, onDisable);
            }
            if (c is MonoBehaviour mb) mb.StopAllCoroutines();
        }

        private static void SendDestroy(Component c)
        {
            Action<Object> onDestroy = c.Messages.OnDestroy;
            if (c.m_Awoken && onDestroy != null) Send(c, onDestroy);
        }

        // ---- scenes ----

        // Destroys every root object not marked DontDestroyOnLoad, then builds the scene again.
        private static void LoadScene()
        {
            string name = s_PendingScene;
            s_PendingScene = null;
            foreach (GameObject go in s_Objects.ToArray())
            {
                if (!go.m_Destroyed && go.transform.parent is null && !go.m_DontDestroyOnLoad) DestroyNow(go);
            }
            SceneManager.s_ActiveScene = new Scene(name, SceneManager.s_ActiveScene.buildIndex);
            SceneBuilder?.Invoke();
        }

        // Destroys every object at once (with OnDisable/OnDestroy), drops pending work, resets Time and Input.
        public static void Reset()
        {
            foreach (GameObject go in s_Objects.ToArray())
            {
                if (!go.m_Destroyed && go.transform.parent is null) DestroyNow(go);
            }
            s_Objects.Clear();
            s_PendingDestroy.Clear();
            foreach (Coroutine co in s_Coroutines.ToArray()) co.Stop();
            s_Coroutines.Clear();
            s_PendingStart.Clear();
            s_Loop.Clear();
            s_PendingScene = null;
            HasQuit = false;
            Time.Reset();
            Input.Reset();
        }

        // ---- application events: to every awakened component on an object active in the hierarchy ----

        public static void SendPause(bool paused)
        {
            foreach (Component c in ActiveComponents())
            {
                Action<Object, bool> onPause = c.Messages.OnApplicationPause;
                if (onPause == null) continue;
                try
                {
                    onPause(c, paused);
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        // Set once the application has quit (Application.Quit or the host's own end).
        public static bool HasQuit { get; private set; }

        public static void Quit()
        {
            HasQuit = true;
            foreach (Component c in ActiveComponents())
            {
                Action<Object> onQuit = c.Messages.OnApplicationQuit;
                if (onQuit != null) Send(c, onQuit);
            }
        }

        private static List<Component> ActiveComponents()
        {
            var found = new List<Component>();
            foreach (GameObject go in s_Objects)
            {
                if (go.m_Destroyed || !go.activeInHierarchy) continue;
                foreach (Component c in go.m_Components)
                {
                    if (c.m_Awoken) found.Add(c);
                }
            }
            return found;
        }
    }
}
