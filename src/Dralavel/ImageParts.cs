/*
 * Wraps the Image on the same object. Show and Hide turn the Image component on and off rather
 * than the object. A timed colour change is started on the base class's DoCoroutine, with the
 * private ChangeColor as the step that maps a rate through imageColorCurve.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Dralavel {
[RequireComponent(typeof(Image))]
public class ImageParts : uGUIParts {
	protected Image image;
	public Sprite MySprite {
		get {
			return image.sprite;
		}
	}
	public virtual float FillAmount {
		get {
			return image.fillAmount;
		}
	}
	[SerializeField] private AnimationCurve imageColorCurve;
	private Color startColor;
	private Color endColor;
	private Coroutine imageColorCor;

	#region Set ImageParts Color
	/// <summary>
	/// The curve reshapes the rate before blending. Color.Lerp clamps, so a curve value above 1
	/// holds at endColor and one below 0 holds at startColor.
	/// </summary>
	private void ChangeColor(AnimationCurve animationCurve, float currentRate) {
		float evaluateRate = animationCurve.Evaluate(currentRate); 
		image.color = Color.Lerp(startColor, endColor, evaluateRate);
	}
	public void ChangeColor(Color _startColor, Color idealColor, float duration, Action onFinish = null) {
		startColor = _startColor;
		endColor = idealColor;
		if(duration <= 0) {
			duration = 0.001f;
		}
		// The running change is stopped first, so only one coroutine ever writes image.color.
		if(imageColorCor != null) {
			StopCoroutine(imageColorCor);
		}
		imageColorCor = StartCoroutine(DoCoroutine(duration, imageColorCurve, ChangeColor, onFinish));
	}
	/// <summary>
	/// Because it starts from the colour now shown, a change that interrupts another carries on
	/// from where that one stopped.
	/// </summary>
	public void ChangeColor(Color idealColor, float duration) {
		ChangeColor(image.color, idealColor, duration, null);
	}
	#endregion
	public void ChangeImage(Sprite sprite) {
		image.sprite = sprite;
	}
	#region Show / Hide
	protected override void Awake() {
		image = GetComponent<Image>();
		base.Awake();
	}

	public void UpdateRaycastTarget(bool isTrigger) {
		image.raycastTarget = isTrigger;
	}

	public override void Show() {
		image.enabled = true;
	}
	public override void Hide() {
		// Hide can run before Awake has cached the Image, so it fetches the component itself. Show
		// does not do this.
		if(image == null) {
			image = GetComponent<Image>();
		}
		image.enabled = false;
	}
	#endregion
	#region override
	public override void ChangeColor(Color color) {
		image.color = color;
	}
	public virtual void UpdateFillAmount(float rate) {
		image.fillAmount = rate;
	}
	#endregion
}
}
