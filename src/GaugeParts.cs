/*
 * A gauge whose fill image follows a 0 to 1 rate, with an optional progress text that is shown and
 * hidden along with it. Instant updates set the fill directly. The timed overload clamps the
 * target, records the start and end, and hands the private overload to DoCoroutine as the step
 * that lerps between them.
 */
using System;
using UnityEngine;
using Dralavel;

public class GaugeParts : ImageParts {
	[SerializeField] protected ImageParts fillArea;
	[SerializeField] private TextParts progressText;
	protected float minValue = 0f;
	protected float maxValue = 1f;
	private float startFillAmount;
	private float endFillAmount;
	protected Coroutine fillCor;

	public override float FillAmount {
		get {
			return fillArea.FillAmount;
		}
	}

	protected override void Awake() {
		base.Awake();
	}
#region Show / Hide
	public override void Show() {
		base.Show();
		fillArea.Show();
		if(progressText != null) {
			progressText.Show();
		}
	}
	public override void Hide() {
		base.Hide();
		fillArea.Hide();
		if(progressText != null) {
			progressText.Hide();
		}
	}
#endregion
#region Update Process
	public void UpdateProgressText(string message) {
		if(progressText == null) {
			return;
		}
		progressText.UpdateText(message);
	}
	public void ResetFillAmount() {
		fillArea.UpdateFillAmount(minValue);
	}
	public override void UpdateFillAmount(float rate) {
		fillArea.UpdateFillAmount(rate);
	}
	public void UpdateFullFillAmount() {
		fillArea.UpdateFillAmount(maxValue);
	}
	private void UpdateFillAmount(AnimationCurve animationCurve, float currentRate) {
		float evaluateRate = currentRate;
		if(animationCurve != null) {
			evaluateRate = animationCurve.Evaluate(currentRate);
		}
		// With no curve the rate is used linearly. For example, start 0.2, end 0.6 and rate 0.5
		// give a fill of 0.4.
		UpdateFillAmount(Mathf.Lerp(startFillAmount, endFillAmount, evaluateRate));
	}
	public void UpdateFillAmount(float idealFillAmount, float duration, Action onFinish = null) {
		startFillAmount = fillArea.FillAmount;
		endFillAmount = Mathf.Clamp01(idealFillAmount);
		// When the target equals the current fill, onFinish is still invoked at once, so callers
		// waiting on the callback still get it.
		if(startFillAmount == endFillAmount) {
			onFinish?.Invoke();
			return;
		}
		// A duration of zero or less is raised to 0.01 seconds, so the fill still goes through the
		// coroutine.
		if(duration <= 0) {
			duration = 0.01f;
		}
		// Only one fill animation runs at a time, and starting a new one stops the earlier one.
		if(fillCor != null) {
			StopCoroutine(fillCor);
		}
		fillCor = StartCoroutine(DoCoroutine(duration, null, UpdateFillAmount, onFinish));
	}
#endregion
}
