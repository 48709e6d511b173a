/*
 * Makes sure the scene has an EventSystem (with a StandaloneInputModule, so UI receives pointer
 * events) and, when asked, sets how far a pointer must move before it counts as a drag.
 */
using UnityEngine;
using UnityEngine.EventSystems;

namespace HyperCasual
{
    public static class InputUtility
    {
        public static EventSystem CreateEventSystem()
        {
            var eventSystem = EventSystem.current;
            if (eventSystem == null)
            {
                var obj = new GameObject("EventSystem");
                eventSystem = obj.AddComponent<EventSystem>();
                obj.AddComponent<StandaloneInputModule>();
            }
            return eventSystem;
        }

        public static EventSystem CreateEventSystem(int dragThreshold)
        {
            var eventSystem = CreateEventSystem();
            eventSystem.pixelDragThreshold = dragThreshold;
            return eventSystem;
        }
    }
}
