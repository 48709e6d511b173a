/*
 * Empty base for actor model components that subclasses override.
 */
using UnityEngine;

namespace Dralavel
{
	/// <summary>
	///     ActorModelのクラス。
	/// </summary>
	public class ActorModel : MonoBehaviour
	{
		public virtual void Init ()
		{
			
		}
	}
}
