using UnityEngine;

namespace Dralavel
{
	/// <summary>
	///     キャラクターのエフェクトのベースクラス。
	/// </summary>
	public class ActorEffect : MonoBehaviour
	{
		/// <summary>
		///     コンポーネントの初期化子。
		/// </summary>
		public virtual void Init ()
		{
			
		}
	}
}
