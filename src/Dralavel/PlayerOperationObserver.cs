/*
 * Turns touch input into normalized drag values and pushes them to a PlayerProvider. Input is
 * polled either by Update, only while the provider is in the Operational state, or by the
 * UpdateTouchInfo coroutine, which ignores that state. OnTap updates the touch fields by phase,
 * and each handled phase ends in Notify. Notify hands the touch phase, the drag from the start
 * point, the drag since the last frame and the held time to provider.UpdateOperationState. Init
 * must run first, since both the divisor and the provider come from it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Dralavel
{
    public class PlayerOperationObserver : Observer
    {
        PlayerProvider provider = null;

        /// <summary>
        /// Both hold the same length, so one normalized unit covers equal distances on both axes.
        /// </summary>
        float screenWidth;
        float screenHeight;

        TouchInfo touchInfo;
        Coroutine touchCor = null;
        Vector2 touchPos;
        Vector2 prevTouchPos;
        Vector2 baseTouchPos;
        float touchTime;
        Vector2 normalizedDistanceToDrag;
        Vector2 normalizedDistanceToPrevTapPos;
        AdaptRatio adaptRatio = AdaptRatio.Width;

        void Update()
        {
            if (provider != null)
            {
                if (provider.MyState == ActorState.State.Operational)
                {
                    touchInfo = TapUtility.GetTouchInfo();
                    if (touchInfo != TouchInfo.None)
                    {
                        OnTap(touchInfo);
                    }
                }
            }
        }

        public void Init(PlayerProvider target, AdaptRatio ratio = AdaptRatio.Width)
        {
            provider = target;
            adaptRatio = ratio;
            // AdaptRatio.Width picks Screen.height and any other value picks Screen.width; on a
            // 1080×1920 screen with Width, a touch at x = 540 becomes 0.28125.
            int distEncludeRatioSide = adaptRatio != AdaptRatio.Width ? Screen.width : Screen.height;
            screenWidth = distEncludeRatioSide;
            screenHeight = distEncludeRatioSide;
        }

        public void StartTouchInfoCor()
        {
            if(touchCor != null)
            {
                StopCoroutine(touchCor);
            }
            touchCor = StartCoroutine(UpdateTouchInfo());
        }

        public void StopTouchInfoCor()
        {
            if(touchCor != null)
            {
                StopCoroutine(touchCor);
            }
        }

        System.Collections.IEnumerator UpdateTouchInfo()
        {
            touchInfo = TapUtility.GetTouchInfo();
            // If a finger is already down when the coroutine starts, a Began is issued first so
            // the base position gets set.
            if (touchInfo == TouchInfo.Moved || touchInfo == TouchInfo.Stationary || touchInfo == TouchInfo.Ended)
            {
                touchInfo = TouchInfo.Began;
                OnTap(touchInfo);
            }

            while (true)
            {
                // Yielding first keeps the touch of the starting frame from being read twice.
                yield return null;
                touchInfo = TapUtility.GetTouchInfo();
                if (touchInfo != TouchInfo.None)
                {
                    OnTap(touchInfo);
                }
            }
        }

        void OnTap(TouchInfo touchInfo)
        {
            switch (touchInfo)
            {
                case TouchInfo.Began: 
                    touchPos = TapUtility.GetTouchPosition();
                    touchPos.x /= screenWidth;
                    touchPos.y /= screenHeight;
                    baseTouchPos = touchPos;
                    touchTime = 0.0f;
                    normalizedDistanceToDrag = Vector2.zero;
                    normalizedDistanceToPrevTapPos = Vector2.zero;
                    Notify();
                    break;

                case TouchInfo.Moved: case TouchInfo.Stationary:
                    // Uses unscaled time, so the held time keeps counting when Time.timeScale is
                    // 0.
                    touchTime += Time.unscaledDeltaTime;
                    prevTouchPos = touchPos;
                    touchPos = TapUtility.GetTouchPosition();
                    touchPos.x /= screenWidth;
                    touchPos.y /= screenHeight;
                    // The offset is doubled and clamped per axis to [-1, 1]: a GetDistance of 0.3
                    // gives 0.6, and 0.7 gives 1.4, which is clamped to 1.
                    normalizedDistanceToDrag = TapUtility.GetDistance(baseTouchPos, touchPos) * 2.0f;
                    normalizedDistanceToDrag.x = Mathf.Clamp(normalizedDistanceToDrag.x, -1.0f, 1.0f);
                    normalizedDistanceToDrag.y = Mathf.Clamp(normalizedDistanceToDrag.y, -1.0f, 1.0f);
                    normalizedDistanceToPrevTapPos = TapUtility.GetDistance(prevTouchPos, touchPos) * 2.0f;
                    normalizedDistanceToPrevTapPos.x = Mathf.Clamp(normalizedDistanceToPrevTapPos.x, -1.0f, 1.0f);
                    normalizedDistanceToPrevTapPos.y = Mathf.Clamp(normalizedDistanceToPrevTapPos.y, -1.0f, 1.0f);
                    Notify();
                    break;

                case TouchInfo.Ended:
                    // Drag values return to zero on release, but touchTime keeps the final hold
                    // time.
                    normalizedDistanceToDrag = Vector2.zero;
                    normalizedDistanceToPrevTapPos = Vector2.zero;
                    Notify();
                    break;
            }
        }

        public override void Notify()
        {
            provider.UpdateOperationState(touchInfo, normalizedDistanceToDrag, normalizedDistanceToPrevTapPos, touchTime);
        }
    }
}
