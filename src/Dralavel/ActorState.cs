using UnityEngine;

namespace Dralavel
{
	/// <summary>
	///     アクターのステートを定義するベースクラスです。
	/// </summary>
	public class ActorState : MonoBehaviour
	{
		public enum State
		{
			Ignore,
			Operational,
			Goal
		}

		[SerializeField, ReadOnly]
		private State myState;

		public State MyState {
			get {
				return myState;
			}
			protected set {
				myState = value;
			}
		}

		/// <summary>
		///     アクターの初期化メソッド。
		/// </summary>
		public virtual void Init ()
		{
			
		}

		/// <summary>
		///     アクターのアクティベート。
		/// </summary>
		public virtual void Activate ()
		{
			
		}

		/// <summary>
		///     アクターのDeactivateメソッド。
		/// </summary>
		public virtual void Deactivate ()
		{
			
		}

		/// <summary>
		///     アクターの再アクティベート処理。
		/// </summary>
		public virtual void Reactivate ()
		{
			
		}
	}
}
