/*
 * Reads a single pointer as a touch phase and a position: in the editor from the left mouse
 * button, on devices from the first touch.
 */
using UnityEngine;

namespace Dralavel
{
    public static class TapUtility
    {
        static Vector2 TouchPos = Vector2.zero;

        public static TouchInfo GetTouchInfo()
        {
            if (Application.isEditor)
            {
                
                // Down is checked before held because both are true on the frame of the press.
                if (Input.GetMouseButtonDown(0))
                {
                    return TouchInfo.Began;
                }
                else if (Input.GetMouseButton(0))
                {
                    return TouchInfo.Moved;
                }
                else if (Input.GetMouseButtonUp(0))
                {
                    return TouchInfo.Ended;
                }
            }
            else
            {
                if (Input.touchCount > 0)
                {
                    var touch = Input.GetTouch(0);
                    // The cast relies on TouchInfo's numeric values lining up with Unity's
                    // TouchPhase.
                    return (TouchInfo)touch.phase;
                }
            }

            return TouchInfo.None;
        }

        public static Vector2 GetTouchPosition()
        {
            if (Application.isEditor)
            {
                var touchInfo = GetTouchInfo();

                if (touchInfo != TouchInfo.None)
                {
                    return (Vector2)Input.mousePosition;
                }
            }
            else
            {
                if (Input.touchCount > 0)
                {
                    TouchPos = Input.GetTouch(0).position;

                    return TouchPos;
                }
            }

            // No input gives Vector2.zero, the same value as a tap at the bottom-left corner.
            return Vector2.zero;
        }

        public static Vector2 GetTouchWorldPosition(Camera targetCamera)
        {
            // The screen point has z 0, which gives a meaningful result with an orthographic
            // camera; the result is cut to x and y.
            return targetCamera.ScreenToWorldPoint(GetTouchPosition());
        }

        public static Vector2 GetTouchViewportPosition(Camera targetCamera)
        {
            return targetCamera.WorldToViewportPoint(GetTouchWorldPosition(targetCamera));
        }

        /// <summary>
        /// Vector from base to current: base (100,200) and current (160,150) give (60,-50).
        /// </summary>
        public static Vector2 GetDistance(Vector2 basePos, Vector2 currentPos)
        {
            return currentPos - basePos;
        }
    }
}
