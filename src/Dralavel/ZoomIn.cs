/*
 * Camera function that tweens the field of view, with conditions[0] as the duration and
 * conditions[1] as the target value. It does nothing when the field of view already equals the
 * target. Otherwise it stops the current run and passes UpdateSize to the inherited Play.
 */
using UnityEngine;

namespace Dralavel
{
    public class ZoomIn : CameraAnimationFunction
    {
        private float startSize;
        private float endSize;

        protected override void Awake()
        {
            base.Awake();

            startSize = targetCamera.fieldOfView;
            functionType = CameraFunctionType.ZOOM_IN;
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
