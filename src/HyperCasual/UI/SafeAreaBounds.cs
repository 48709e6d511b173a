/*
 * Shrinks this RectTransform's anchors to lie inside the screen safe area. It reapplies on
 * orientation changes, when the device can rotate.
 */
using UnityEngine;
using UnityEngine.UI;

namespace HyperCasual.UI
{
    [RequireComponent(typeof(RectTransform))]
    public class SafeAreaBounds : MonoBehaviour
    {
        private RectTransform _container;
        private RectTransform container
        {
            get
            {
                if (!_container)
                {
                    _container = transform as RectTransform;
                }
                return _container;
            }
        }

        /// <summary>
        /// The anchors as first seen, before any clamping; each later call restores them first, so
        /// repeated rotations do not compound the clamping.
        /// </summary>
        private Vector2? anchorMin = null;
        private Vector2? anchorMax = null;

        private void Start()
        {
            ApplySafeArea();

            if (ApplicationStatusDetector.IsOrientationRotatable())
            {
                ApplicationStatusDetector.Instance.OnChangeOrientation.AddListener(OnChangeOrientation);
            }
        }

        private void OnDestroy()
        {
            // The listener is removed only when the detector instance already exists, as reported
            // by IsInstantiated.
            if (ApplicationStatusDetector.IsOrientationRotatable() &&
                ApplicationStatusDetector.IsInstantiated())
            {
                ApplicationStatusDetector.Instance.OnChangeOrientation.RemoveListener(OnChangeOrientation);
            }
        }

        private void OnChangeOrientation(DeviceOrientation orientation)
        {
            ApplySafeArea();
        }


        private void ApplySafeArea()
        {
            if (anchorMin.HasValue && anchorMax.HasValue)
            {
                container.anchorMin = anchorMin.Value;
                container.anchorMax = anchorMax.Value;
            }
            else
            {
                anchorMin = container.anchorMin;
                anchorMax = container.anchorMax;
            }

            // The safe area is converted to 0–1 screen fractions, and both anchors are clamped
            // into it. For example, on a 2436-pixel-high screen with a safe area from y = 102 to y
            // = 2322, anchors (0,0)–(1,1) become about (0,0.042)–(1,0.953).
            var rect = Screen.safeArea;
            var safeMin = rect.position;
            var safeMax = rect.position + rect.size;

            safeMin.x /= Screen.width;
            safeMin.y /= Screen.height;
            safeMax.x /= Screen.width;
            safeMax.y /= Screen.height;

            container.anchorMin = new Vector2(
                Mathf.Clamp(container.anchorMin.x, safeMin.x, safeMax.x),
                Mathf.Clamp(container.anchorMin.y, safeMin.y, safeMax.y)
            );

            container.anchorMax = new Vector2(
                Mathf.Clamp(container.anchorMax.x, safeMin.x, safeMax.x),
                Mathf.Clamp(container.anchorMax.y, safeMin.y, safeMax.y)
            );
        }
    }
}
