/*
 * Raises onLongPress once the pointer has stayed down on this object for about one second.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace HyperCasual.UI
{
    [RequireComponent(typeof(Button))]
    public class LongPressButton : MonoBehaviour,
        IPointerDownHandler,
        IPointerUpHandler
    {
        private bool isPressed = false;
        private float pressedTime = 0f;

        public UnityEvent onLongPress = new UnityEvent();

        private void Update()
        {
            if (!isPressed) return;
            if (Time.time < pressedTime) return;

            // pressedTime starts at 0 on pointer down and accumulates frame time. On the first
            // frame where it reaches 1.0 s, isPressed is cleared, so the event fires only once per
            // press. Releasing the pointer earlier cancels it.
            pressedTime += Time.deltaTime;

            if (pressedTime >= 1.0f)
            {
                isPressed = false;

                if (onLongPress != null)
                {
                    onLongPress.Invoke();
                }
            }
        }

        public void OnPointerDown(PointerEventData eventData)
        {
            isPressed = true;
            pressedTime = 0f;
        }

        public void OnPointerUp(PointerEventData eventData)
        {
            isPressed = false;
        }
    }
}
