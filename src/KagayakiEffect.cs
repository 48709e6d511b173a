/*
 * Sweeps a child image horizontally across this element by moving its anchors. ShowKagayaki sizes
 * the element and starts the sweep, ResetPos parks the image at its start point, and kagayakiCor
 * keeps only one sweep running.
 */
using UnityEngine;
using UnityEngine.UI;
using Dralavel;

public class KagayakiEffect : uGUIParts {

	private ImageParts kagayakiImage;
	private RectTransform kagayakiRectTrans;
	private Coroutine kagayakiCor;

	protected override void Awake(){
		base.Awake ();
		kagayakiImage = GetComponentInChildren<ImageParts>();
		kagayakiRectTrans = kagayakiImage.GetComponent<RectTransform>();
	}


	public void ResetPos(){
		if (kagayakiCor != null) {
			StopCoroutine(kagayakiCor);
		}
		float fPosX = -0.5f;
		kagayakiRectTrans.anchorMin = new Vector2 (fPosX, kagayakiRectTrans.anchorMin.y);
		kagayakiRectTrans.anchorMax = new Vector2 (fPosX, kagayakiRectTrans.anchorMax.y);
		kagayakiRectTrans.anchoredPosition = Vector2.zero;
	}


	public void ShowKagayaki(Vector2 size, float fillRate, float duration = 1.2f){
		// Only the width is scaled: a 200x40 size with fillRate 0.5 becomes 100x40.
		size.x *= fillRate;
		ChangeSize (size);
		ChangeKagayaki(duration, null);
	}


	private void UpdateKagayaki(AnimationCurve animationCurve, float currentRate){
		if (animationCurve != null) {
			currentRate = animationCurve.Evaluate(currentRate);
		}
		// Rate 0 puts the anchor at -0.5, left of the parent, rate 1 at 1.7, past the right edge,
		// and 0.5 at 0.6. Min and max share x and anchoredPosition is zeroed, so the image sits
		// exactly on that point.
		float nextPosX = Mathf.Lerp(-0.5f, 1.7f, currentRate);

		kagayakiRectTrans.anchorMin = new Vector2 (nextPosX, kagayakiRectTrans.anchorMin.y);
		kagayakiRectTrans.anchorMax = new Vector2 (nextPosX, kagayakiRectTrans.anchorMax.y);
		kagayakiRectTrans.anchoredPosition = Vector2.zero;
	}


	private void ChangeKagayaki(float duration, AnimationCurve curve){
		// A zero or negative duration becomes 0.001, so the sweep still runs.
		if (duration <= 0) {
			duration = 0.001f;
		}
		if (kagayakiCor != null) {
			StopCoroutine(kagayakiCor);
		}
		kagayakiCor = StartCoroutine(DoCoroutine(duration, curve, UpdateKagayaki, null));
	}
}
