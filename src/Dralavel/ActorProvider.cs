/*
 * Base for an actor's core behavior, with empty virtual hooks for setup, collision, activation and
 * touch updates.
 */
using UnityEngine;

namespace Dralavel
{
	/// <summary>
	///     アクターの基本的なふるまいを宣言するクラスです。
	/// </summary>
	public class ActorProvider : MonoBehaviour
	{
		/// <summary>
		///     アクターの初期化。
		/// </summary>
		public virtual void Init ()
		{
			
		}

		/// <summary>
		///     アクターの衝突イベント。
		/// </summary>
		/// <param name="coll">衝突したトランスフォーム。</param>
		public virtual void OnCollideEnter (Transform coll)
		{
			
		}

		/// <summary>
		/// Public, unlike Deactivate, which only subclasses can call.
		/// </summary>
		public virtual void Activate ()
		{
			
		}

		protected virtual void Deactivate ()
		{
			
		}

		/// <summary>
		/// Does nothing here; subclasses supply what reactivation means.
		/// </summary>
		public virtual void Reactivate ()
		{
			
		}

		/// <summary>
		///     OperatorStateの更新をする。
		/// </summary>
		public virtual void UpdateOperationState (
			TouchInfo touchInfo,
			Vector2 normalizedDistanceToDrag,
			Vector2 normalizedDistanceToPrevTapPos,
			float touchTime)
		{
			
		}
	}
}
