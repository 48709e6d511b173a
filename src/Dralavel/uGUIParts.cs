/*
 * Base for UI parts on a RectTransform. It tracks the size and an active flag, and runs
 * curve-driven tweens for anchored position, scale and z rotation. Each tween kind has its own
 * start, end and coroutine fields, so different kinds can run together, while a new tween of the
 * same kind stops the old one. All tweens share DoCoroutine, which advances a 0..1 rate on scaled
 * time and hands it to a private overload that evaluates the curve and applies the lerp. Activate
 * and Deactivate pair GameObject activation with the OnActivate and OnDeactivate hooks.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Dralavel
{
    /// <summary>
    /// UguiのRectTransformを動かすスクリプト
    /// </summary>
    [RequireComponent(typeof(RectTransform))]
    public abstract class uGUIParts : MonoBehaviour
    {
        [SerializeField] protected bool hideOnAwake;
        [HideInInspector] public float Width { get; private set; }
        [HideInInspector] public float Height { get; private set; }
        /// <summary>
        /// Set true in Awake, then switched by OnActivate and OnDeactivate.
        /// </summary>
        public bool IsActive { get; private set; }
        public Vector3 MyPos { get { return rectTrans.localPosition; } }
        public Vector2 MyAnchoredPos { get { return rectTrans.anchoredPosition; } }
        public Vector3 LocalScale { get { return rectTrans.localScale; } }
        protected RectTransform rectTrans;
        [SerializeField] protected AnimationCurve movementCurve;
        private Vector2 startPos;
        private Vector2 endPos;
        private Coroutine movementCor;
        [SerializeField] protected AnimationCurve scaleCurve;
        private Vector3 startScale;
        private Vector3 endScale;
        private Coroutine scaleCor;
        [SerializeField] protected AnimationCurve rotationCurve;
        private Vector3 startAngle;
        private Vector3 endAngle;
        private Coroutine rotationCor;

        protected virtual void Awake()
        {
            rectTrans = GetComponent<RectTransform>();
            // Width and Height cache sizeDelta, which equals the on-screen size only when the
            // anchors coincide.
            Vector2 myRect = rectTrans.sizeDelta;
            Width = myRect.x;
            Height = myRect.y;

            // Starts true; Hide does not change it, so hideOnAwake leaves the part marked active.
            IsActive = true;

            if (hideOnAwake)
            {
                // Hide is virtual, so the subclass version runs here. Subclasses that cache their
                // component must do so before calling base.Awake, as TMProParts and TextParts do.
                Hide();
            }
        }

        public virtual void Show()
        {
            return;
        }

        public virtual void Hide()
        {
            return;
        }

        public void ChangeSize(Vector2 newSize)
        {
            Vector2 myRect = rectTrans.sizeDelta;
            myRect = newSize;

            // Width and Height are kept in step with sizeDelta.
            Width = myRect.x;
            Height = myRect.y;

            rectTrans.sizeDelta = myRect;
        }

        private void MovePosition(AnimationCurve animationCurve, float currentRate)
        {
            // Per-frame step of the position tween: the curve value at the progress rate blends
            // startPos toward endPos.
            float rate = animationCurve.Evaluate(currentRate);

            rectTrans.anchoredPosition = Vector2.Lerp(startPos, endPos, rate);
        }

        /// <summary>
        /// scaleを使用せず移動させるスクリプト
        /// </summary>
        public void MovePosition(Vector2 startPos, Vector2 idealPos, float duration, System.Action onFinish = null)
        {
            // Snaps to startPos first, because the tween overload reads its start from the current
            // anchored position.
            MovePositionOnAnchor(startPos);
            MovePosition(movementCurve, idealPos, duration, onFinish);
        }

        /// <summary>
        /// scaleを使用せず移動させるスクリプト
        /// </summary>
        public void MovePosition(AnimationCurve animationCurve, Vector2 idealPos, float duration, System.Action onFinish = null)
        {
            startPos = rectTrans.anchoredPosition;
            endPos = idealPos;

            if (duration <= 0) // 0だったり負数だったらバグるので強制的に0.001を代入しています
            {
                duration = 0.001f;
            }

            if (movementCor != null)
            {
                StopCoroutine(movementCor);
            }

            movementCor = StartCoroutine(DoCoroutine(duration, animationCurve, MovePosition, onFinish));
        }

        public void MovePosition(Vector2 idealPos)
        {
            // Sets the world position through rectTrans.position, unlike the tween, which works in
            // anchored position.
            rectTrans.position = idealPos;
        }

        public void MovePositionOnAnchor(Vector2 idealPos)
        {
            rectTrans.anchoredPosition = idealPos;
        }

        private void ChangeScale(AnimationCurve animationCurve, float currentRate)
        {
            float rate = animationCurve.Evaluate(currentRate);

            rectTrans.localScale = Vector3.Lerp(startScale, endScale, rate);
        }

        public void ChangeScale(Vector3 idealScale, float duration, System.Action onFinish = null)
        {
            // The tween starts from the current local scale.
            ChangeScale(rectTrans.localScale, idealScale, duration, onFinish);
        }

        public void ChangeScale(Vector3 _startScale, Vector3 _endScale, float duration, System.Action onFinish = null)
        {
            startScale = _startScale;
            endScale = _endScale;

            if (duration <= 0) // 0だったり負数だったらバグるので強制的に0.001を代入しています
            {
                duration = 0.001f;
            }

            if (scaleCor != null)
            {
                StopCoroutine(scaleCor);
            }

            // Uses the inspector scaleCurve; these overloads take no curve of their own.
            scaleCor = StartCoroutine(DoCoroutine(duration, scaleCurve, ChangeScale, onFinish));
        }

        public void ChangeScale(Vector3 idealScale)
        {
            rectTrans.localScale = idealScale;
        }

        private void Rotate(AnimationCurve animationCurve, float currentRate)
        {
            float rate = animationCurve.Evaluate(currentRate);

            // Lerps Euler angles rather than rotations, so going from 350 to 10 degrees turns the
            // long way, through 180.
            rectTrans.localRotation = Quaternion.Euler(Vector3.Lerp(startAngle, endAngle, rate));
        }

        public void Rotate(AnimationCurve animationCurve, float idealDeg, float duration, System.Action onFinish = null)
        {
            // Only z changes; x and y keep their current values. localEulerAngles reports angles
            // in 0..360, so a rotation of -30 reads as 330.
            startAngle = rectTrans.localEulerAngles;
            endAngle = rectTrans.localEulerAngles;
            endAngle.z = idealDeg;

            if (rotationCor != null)
            {
                StopCoroutine(rotationCor);
            }

            rotationCor = StartCoroutine(DoCoroutine(duration, animationCurve, Rotate, onFinish));
        }

        public void Rotate(Vector3 idealAngle)
        {
            rectTrans.localRotation = Quaternion.Euler(idealAngle);
        }

        public virtual void ChangeColor(Color color)
        {
            return;
        }

        public void SetParent(Transform parent)
        {
            if (transform.parent != null)
            {
                transform.parent = null;
            }
            // SetParent with one argument keeps the world position, rotation and scale.
            transform.SetParent(parent);
        }

        /// <summary>
        /// 親を含めて自身を有効化する。アクティブ化の制御はここで行うこと。
        /// </summary>
        public virtual void Activate()
        {
            // Skipped entirely when CanActivate is false, so neither the GameObject nor IsActive
            // changes.
            if (CanActivate())
            {
                gameObject.SetActive(true);
                OnActivate();
            }
        }

        /// <summary>
        /// 無効化のスキップ条件指定用メソッド。アクティブ化の制御はここで行わず、Activate()内を使うこと。
        /// </summary>
        protected virtual bool CanActivate()
        {
            return true;
        }

        /// <summary>
        /// 親を含めて自身を無効化する。アクティブ化の制御はここで行わないこと。Activate()を使うように。
        /// </summary>
        public virtual void Deactivate()
        {
            // OnDeactivate runs while the object is still active, before SetActive(false).
            OnDeactivate();
            gameObject.SetActive(false);
        }

        protected virtual void OnActivate()
        {
            IsActive = true;
        }

        protected virtual void OnDeactivate()
        {
            IsActive = false;
        }

        protected IEnumerator DoCoroutine(float duration, AnimationCurve animationCurve, System.Action<AnimationCurve, float> action, System.Action onFinish)
        {
            float timer = 0;
            float rate = 0;
            // Example: a duration of 0.5 at 60 fps takes about 30 frames. The rate is clamped, so
            // the last call uses exactly 1 before onFinish runs. A duration of 0.001 finishes in
            // one frame.
            while (rate < 1)
            {
                // Time.deltaTime is scaled, so tweens slow down or speed up with the time scale
                // TimeController sets.
                timer = timer + Time.deltaTime;
                rate = Mathf.Clamp01(timer / duration);
                action(animationCurve, rate);

                yield return null;
            }

            onFinish?.Invoke();
        }
    }
}
