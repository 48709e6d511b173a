/*
 * Wraps the ParticleSystem on the same object for playing, emitting, recoloring and moving an
 * effect. It can also run a callback once playback ends. Awake caches the system, so every other
 * member relies on Awake having run first. A coroutine polls the system each frame and invokes the
 * callback when it stops playing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Dralavel
{
	/// <summary>
	///     基本クラスにエフェクトを発生させます。
	/// </summary>
	[RequireComponent (typeof(ParticleSystem))]
	public class BaseEffect : MonoBehaviour
	{
		public ParticleSystem MyEffect { get; protected set; }
		/// <summary>
		/// Only one finish watcher runs at a time; a new Play with a callback replaces it.
		/// </summary>
		private Coroutine     lateCor;

		protected virtual void Awake ()
		{
			MyEffect = GetComponent<ParticleSystem> ();
		}

		/// <summary>
		/// エフェクトの初期化メソッドです。
		/// </summary>
		public void Init ()
		{
			// Puts the effect exactly on its parent's pivot, with no rotation and unit scale.
			transform.localPosition = Vector3.zero;
			transform.localRotation = Quaternion.identity;
			transform.localScale = Vector3.one;
		}

		/// <summary>
		///     エフェクトを再生する。
		/// </summary>
		public void Play ()
		{
			MyEffect.Play ();
		}

		public void Stop ()
		{
			// This is the one member that checks for a missing system before using it.
			if(this.MyEffect != null ){
				MyEffect.Stop ();
			}
		}

		public void Emit (int count = 1)
		{
			MyEffect.Emit (count);
		}

		/// <summary>エフェクトを再生する。</summary>
		public virtual void PlayEffect ()
		{
			
		}

		/// <summary>エフェクト</summary>
		/// <param name="param"></param>
		/// <typeparam name="T"></typeparam>
		public virtual void PlayEffect<T>(T param)
		{
		
		}

		/// <summary>
		///     指定した座標にエフェクトを発生させる。
		/// </summary>
		/// <param name="pos">座標</param>
		public virtual void PlayEffect (Vector3 pos, int count)
		{
			transform.position = pos;
			// A count of 0 plays the whole system; any other count emits that many particles at
			// the new position without starting playback.
			if (count == 0) {
				MyEffect.Play ();
			} else {
				MyEffect.Emit (count);
			}
		}

		/// <summary>
		///     エフェクトが消えた時のコールバック
		/// </summary>
		/// <param name="onFinish"></param>
		public void Play (Action onFinish)
		{
			Play ();

			// Stopping the old watcher means an earlier callback never runs if Play is called
			// again before the effect ends.
			if (lateCor != null) {
				StopCoroutine (lateCor);	
			}
			
			lateCor =  StartCoroutine (LateAction (onFinish));
		}

		public void Play (Action onFinish, Vector3 pos)
		{
			transform.position = pos;
			Play (onFinish);
		}

		/// <summary>
		///     エフェクトが消えた後の処理を実行するコルーチン
		/// </summary>
		/// <param name="act"></param>
		/// <returns></returns>
		private IEnumerator LateAction (Action act)
		{
			// Waits one frame before the first isPlaying check.
			yield return null;

			while (this.MyEffect.isPlaying) {
				yield return null;
			}

			act?.Invoke ();
		}

		/// <summary>
		///     色を更新する
		/// </summary>
		/// <param name="newColor">新しい色</param>
		public void UpdateColor (Color newColor)
		{
			// A single-color gradient makes every new particle start with exactly newColor;
			// particles already alive keep their color.
			var gradient = new ParticleSystem.MinMaxGradient ();
			gradient.mode = ParticleSystemGradientMode.Color;
			gradient.color = newColor;
			var main = this.MyEffect.main;
			main.startColor = gradient;
		}
	}
}
