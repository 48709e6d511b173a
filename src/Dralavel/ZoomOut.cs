/*
 * Camera function that tweens the field of view, reading the duration from conditions[0] and the
 * target value from conditions[1]. It skips the call when the field of view already matches.
 * Otherwise it stops the current run and passes UpdateSize to the inherited Play.
 */
using UnityEngine;

namespace Dralavel
{
    public class ZoomOut : CameraAnimationFunction
    {
        private float startSize;
        private float endSize;

        protected override void Awake()
        {
            base.Awake();

            // Overwritten by each PlayAction call, which takes its end value from conditions.
            endSize = targetCamera.fieldOfView;
            functionType = CameraFunctionType.ZOOM_OUT;
        }

        public override void PlayAction(float[] conditions)
        {
            startSize = targetCamera.fieldOfView;
            endSize = conditions[1];

            if (startSize != endSize)
            {
                StopAction();
                cor = StartCoroutine(Play(conditions[0], UpdateSize));
            }
        }

        private void UpdateSize(float rate)
        {
            targetCamera.fieldOfView = Mathf.Lerp(startSize, endSize, rate);
        }
    }
}
