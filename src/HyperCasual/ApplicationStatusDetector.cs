/*
 * Reports the application's life cycle to listeners: OnSuspend when it is paused, OnResume with
 * the wall-clock time it stayed suspended when it comes back, and OnChangeOrientation when the
 * device orientation changes. Instance creates the detector on its own GameObject, kept across
 * scene loads, on first use.
 */
using System;
using UnityEngine;
using UnityEngine.Events;

namespace HyperCasual
{
    public class ApplicationStatusDetector : MonoBehaviour
    {
        [Serializable]
        public class ResumeEvent : UnityEvent<TimeSpan> { }

        [Serializable]
        public class OrientationEvent : UnityEvent<DeviceOrientation> { }

        private static ApplicationStatusDetector instance;

        public static ApplicationStatusDetector Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new GameObject(typeof(ApplicationStatusDetector).Name).AddComponent<ApplicationStatusDetector>();
                }
                return instance;
            }
        }

        public static bool IsInstantiated()
        {
            return instance != null;
        }

        public static bool IsOrientationRotatable()
        {
            return Screen.orientation == ScreenOrientation.AutoRotation;
        }

        public UnityEvent OnSuspend = new UnityEvent();
        public ResumeEvent OnResume = new ResumeEvent();
        public OrientationEvent OnChangeOrientation = new OrientationEvent();

        private DeviceOrientation orientation;
        private DateTime? suspendedAt;

        private void Awake()
        {
            if (instance == null)
            {
                instance = this;
            }
            DontDestroyOnLoad(gameObject);
            orientation = Input.deviceOrientation;
        }

        private void Update()
        {
            var current = Input.deviceOrientation;
            if (current != orientation)
            {
                orientation = current;
                OnChangeOrientation.Invoke(current);
            }
        }

        private void OnApplicationPause(bool pause)
        {
            if (pause)
            {
                if (!suspendedAt.HasValue)
                {
                    suspendedAt = DateTime.Now;
                    OnSuspend.Invoke();
                }
            }
            else if (suspendedAt.HasValue)
            {
                // Unity also sends an unpause at start-up; only a real suspension is reported.
                var suspended = DateTime.Now - suspendedAt.Value;
                suspendedAt = null;
                OnResume.Invoke(suspended);
            }
        }
    }
}
