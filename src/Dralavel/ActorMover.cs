/*
 * Base for actor movement; every hook is an empty virtual for subclasses to override.
 */
using UnityEngine;

namespace Dralavel
{
	/// <summary>
	///     アクターの移動のベースクラス
	/// </summary>
	public class ActorMover : MonoBehaviour
	{
		public virtual void Init ()
		{
			
		}

		/// <summary>
		/// Protected, so only the component itself or a subclass can call it.
		/// </summary>
		protected virtual void Deactivate ()
		{
			
		}

		public virtual void Reactivate ()
		{
			
		}

		/// <summary>
		///     オペレーションの状態を更新します。
		/// </summary>
		public virtual void UpdateOperationState (
			TouchInfo touchInfo,
			Vector2   normalizedDistanceToDrag,
			Vector2   normalizedDistanceToPrevTapPos,
			float     touchTime)
		{
		}
	}
}
