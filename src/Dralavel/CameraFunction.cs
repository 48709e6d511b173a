/*
 * One effect on the camera this component sits on. CameraProvider finds it by functionType and
 * hands it the numbers of PlayAction; StopAction stops the running coroutine, if any.
 */
using UnityEngine;

namespace Dralavel
{
    public abstract class CameraFunction : MonoBehaviour
    {
        protected Camera targetCamera;
        protected CameraFunctionType functionType;
        protected Coroutine cor;

        public CameraFunctionType FunctionType
        {
            get { return functionType; }
        }

        protected virtual void Awake()
        {
            targetCamera = GetComponent<Camera>();
        }

        public abstract void PlayAction(float[] conditions);

        public void StopAction()
        {
            if (cor != null)
            {
                StopCoroutine(cor);
                cor = null;
            }
        }
    }
}
