/*
 * Sits on the camera with its CameraFunctions and its TargetTracker. It runs a function by its
 * type, switches the tracking of the registered tracker and converts world points with the camera.
 */
using UnityEngine;

namespace Dralavel
{
    public class CameraProvider : SingletonMonoBehaviour<CameraProvider>
    {
        private Camera targetCamera;
        private CameraFunction[] functions;

        public TargetTracker Tracker { get; private set; }

        protected override void Awake()
        {
            base.Awake();

            targetCamera = GetComponent<Camera>();
            // Functions are collected once, from this object only, so a CameraFunction added later
            // or placed on a child is never found.
            functions = GetComponents<CameraFunction>();
        }

        public void UpdateTracker(TargetTracker tracker)
        {
            Tracker = tracker;
        }

        /// <summary>
        /// Tracker stays null until UpdateTracker has run, so that call must come first.
        /// </summary>
        public void UpdateIsTracking(bool isTracking)
        {
            Tracker.UpdateIsTrack(isTracking);
        }

        /// <summary>
        /// Every function whose type matches runs with the same conditions array. Two functions of
        /// one type both play, and a type with no function does nothing.
        /// </summary>
        public void PlayAction(CameraFunctionType functionType, params float[] conditions)
        {
            foreach (var function in functions)
            {
                if (function.FunctionType == functionType)
                {
                    function.PlayAction(conditions);
                }
            }
        }

        public void StopAction(CameraFunctionType functionType)
        {
            foreach (var function in functions)
            {
                if (function.FunctionType == functionType)
                {
                    function.StopAction();
                }
            }
        }

        /// <summary>
        /// The result is in pixels, and z is the distance in front of the camera, which goes
        /// negative for a point behind it.
        /// </summary>
        public Vector3 GetScreenPos(Vector3 worldPos)
        {
            return targetCamera.WorldToScreenPoint(worldPos);
        }

        /// <summary>
        /// x and y run from 0 to 1 across the visible view and fall outside that range off screen.
        /// </summary>
        public Vector3 GetViewportPos(Vector3 worldPos)
        {
            return targetCamera.WorldToViewportPoint(worldPos);
        }
    }
}
