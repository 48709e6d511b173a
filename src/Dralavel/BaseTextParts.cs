/*
 * Abstract base for UI text parts. It adds a language key and a color fade driven by an
 * AnimationCurve. ChangeTextColor with a start color, end color and duration stores both colors in
 * fields and runs DoCoroutine. DoCoroutine calls the protected ChangeTextColor(AnimationCurve,
 * float) with the current rate. That step is empty here, so subclasses must interpolate between
 * startColor and endColor themselves.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Dralavel
{
	/// <summary>
	///     TextMeshProとTextをベースにしたクラス
	/// </summary>
	public abstract class BaseTextParts : uGUIParts
	{
		[SerializeField]
		protected string languageKey;
		public string LanguageKey => this.languageKey;
		[SerializeField]
		private AnimationCurve textColorCurve;
		public Color    InitColor{ get; protected set; }
		protected Color startColor;
		protected Color endColor;
		/// <summary>
		/// Handle to the running fade, kept so a new fade can stop the old one.
		/// </summary>
		private Coroutine colorCor = null;

		protected virtual void ChangeTextColor (AnimationCurve animationCurve, float currentRate)
		{
		}

		/// <summary>
		///     指定したカラーから指定したカラーに遷移する
		/// </summary>
		/// <param name="_startColor">スタートカラー</param>
		/// <param name="idealColor">ゴールカラー</param>
		/// <param name="duration">かかる時間</param>
		public Coroutine ChangeTextColor (Color _startColor, Color idealColor, float duration)
		{
			return ChangeTextColor (_startColor, idealColor, duration, null);
		}

		/// <summary>
		///     指定したカラーから指定したカラーに遷移する
		/// </summary>
		/// <param name="_startColor">スタートカラー</param>
		/// <param name="idealColor">ゴールカラー</param>
		/// <param name="duration">かかる時間</param>
		/// <param name="onFinish">終了時に呼ばれるメソッド</param>
		public Coroutine ChangeTextColor (Color _startColor, Color idealColor, float duration, Action onFinish)
		{
			startColor = _startColor;
			endColor = idealColor;

			// A zero or negative duration becomes 0.001 seconds, so DoCoroutine always gets a
			// positive duration.
			if (duration <= 0) {
				duration = 0.001f;
			}
			// Stopping the previous fade keeps two coroutines from writing the color at once.
			if(this.colorCor != null ){
				this.StopCoroutine (this.colorCor);
			}
			// The per-step callback is the protected curve overload, and onFinish is passed
			// through to DoCoroutine unchanged.
			colorCor = StartCoroutine (DoCoroutine (duration, textColorCurve, ChangeTextColor, onFinish));

			return colorCor;
		}

		/// <summary>
		///     指定したカラーから指定したカラーに遷移する
		/// </summary>
		/// <param name="idealColor">ゴールカラー</param>
		/// <param name="duration">かかる時間</param>
		public virtual Coroutine ChangeTextColor (Color idealColor, float duration)
		{
			// Returns null here; subclasses decide how to fade from their current color.
			return null;
		}

		/// <summary>
		///     色を変更する
		/// </summary>
		/// <param name="color">色</param>
		public virtual void ChangeTextColor (Color color)
		{
		}

		/// <summary>
		/// Routes the generic color change to the text color, which subclasses implement.
		/// </summary>
		public override void ChangeColor (Color color)
		{
			ChangeTextColor (color);
		}

		public virtual void ResetText ()
		{

		}

		public virtual void UpdateText (string newText)
		{
		}
	}
}
