// Stand-in for the Unity engine's UI event system (UnityEngine.EventSystems): handler interfaces, pointer data, EventSystem; plus UIHost, the host's click and swipe.
using System;
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
    public interface IEventSystemHandler { }
    public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
    public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
    public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
    public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
    public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
    public interface IBeginDragHandler : IEventSystemHandler { void OnBeginDrag(PointerEventData eventData); }
    public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
    public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }

    public class BaseEventData
    {
        public BaseEventData(EventSystem eventSystem) { }
    }

    public class PointerEventData : BaseEventData
    {
        public enum InputButton { Left, Right, Middle }

        public Vector2 position { get; set; }
        public Vector2 delta { get; set; }
        public InputButton button { get; set; }

        public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }
    }

    public abstract class UIBehaviour : MonoBehaviour
    {
        protected virtual void OnEnable() { }
        protected virtual void OnDisable() { }

        public virtual bool IsActive() => enabled && gameObject.activeInHierarchy;
    }

    public class EventSystem : UIBehaviour
    {
        private static readonly List<EventSystem> systems = new List<EventSystem>();

        // The first enabled event system.
        public static EventSystem current => systems.Count > 0 ? systems[0] : null;

        public int pixelDragThreshold { get; set; } = 10;

        protected override void OnEnable() => systems.Add(this);
        protected override void OnDisable() => systems.Remove(this);
    }

    public class StandaloneInputModule : UIBehaviour { }

    // Host API, not Unity's: what a tap on a UI object sends, as the engine's input module would.
    public static class UIHost
    {
        // Pointer down goes to the nearest object up the hierarchy that handles it, pointer up to
        // that same object, and the click to it when it is also the nearest click handler.
        public static void Click(GameObject target)
        {
            PointerDown(target);
            PointerUp(target);
        }

        public static void PointerDown(GameObject target)
        {
            if (target == null || !target.activeInHierarchy) return;
            Execute<IPointerDownHandler>(Press(target), h => h.OnPointerDown(Data()));
        }

        public static void PointerUp(GameObject target)
        {
            if (target == null) return;
            var press = Press(target);
            Execute<IPointerUpHandler>(press, h => h.OnPointerUp(Data()));
            var clickTarget = FindHandler<IPointerClickHandler>(target);
            if (clickTarget != null && clickTarget == press && target.activeInHierarchy)
                Execute<IPointerClickHandler>(clickTarget, h => h.OnPointerClick(Data()));
        }

        // A swipe: a finger down on the target, moved by delta over a few frames and lifted. The
        // drag goes to the nearest object up the hierarchy that handles it; no click follows.
        public static void Drag(GameObject target, Vector2 delta, int frames = 5)
        {
            if (target == null || !target.activeInHierarchy) return;
            var press = Press(target);
            var drag = FindHandler<IDragHandler>(target);
            Execute<IPointerDownHandler>(press, h => h.OnPointerDown(Data()));
            Execute<IBeginDragHandler>(drag, h => h.OnBeginDrag(Data()));
            for (var i = 0; i < frames; i++)
            {
                Engine.Step();
                Execute<IDragHandler>(drag, h => h.OnDrag(Data(delta / frames)));
            }
            Execute<IEndDragHandler>(drag, h => h.OnEndDrag(Data()));
            Execute<IPointerUpHandler>(press, h => h.OnPointerUp(Data()));
        }

        private static GameObject Press(GameObject target)
        {
            return FindHandler<IPointerDownHandler>(target) ?? FindHandler<IPointerClickHandler>(target);
        }

        private static PointerEventData Data(Vector2 delta = default)
        {
            return new PointerEventData(EventSystem.current) { position = Input.mousePosition, delta = delta, button = PointerEventData.InputButton.Left };
        }

        private static List<T> Handlers<T>(GameObject go) where T : class, IEventSystemHandler
        {
            var found = new List<T>();
            foreach (var component in go.GetComponents<Component>())
            {
                if (component is T handler && (!(component is Behaviour b) || (b.enabled && go.activeInHierarchy)))
                    found.Add(handler);
            }
            return found;
        }

        private static GameObject FindHandler<T>(GameObject go) where T : class, IEventSystemHandler
        {
            for (var t = go.transform; t != null; t = t.parent)
            {
                if (Handlers<T>(t.gameObject).Count > 0) return t.gameObject;
            }
            return null;
        }

        private static void Execute<T>(GameObject go, Action<T> call) where T : class, IEventSystemHandler
        {
            if (go == null) return;
            foreach (var handler in Handlers<T>(go))
            {
                // As the engine's event execution does: a failing handler is logged, the app goes on.
                try { call(handler); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }
    }
}
