/*
 * Water floor that reacts once per activation when the player enters it.
 */
using UnityEngine;
using Dralavel;

public class River : BaseFloor
{
	private bool isSubmerged;
	[SerializeField]
	private BaseEffect splashEffect;
	[SerializeField]
	private AudioClip splashSound;
	[SerializeField]
	private MapModel waterModel;

	protected override void OnActivate ()
	{
		base.OnActivate ();
		// Re-enables the water collision turned off on a previous submersion.
		this.waterModel.UpdateCollisionEnable (true);
		this.isSubmerged = false;
	}

	protected override void OnHittedEnter (Transform coll)
	{
		if (!isSubmerged) {
			isSubmerged = true;

			// Expects the colliding transform's parent to carry a PlayerProvider; a player already
			// at Goal triggers nothing.
			if (coll.transform.parent.GetComponent<PlayerProvider> ().MyState !=
				ActorState.State.Goal) {
				coll.transform.parent.GetComponent<PlayerProvider> ().OnSubmerged ();
				// Water collision is turned off and camera tracking is stopped.
				this.waterModel.UpdateCollisionEnable (false);
				SingletonMonoBehaviour<CameraProvider>.Instance.UpdateIsTracking (false);
				Vector3 splashPos = coll.position;
				// The splash is placed 2.6 units above the water model's origin; count 0 plays the
				// full effect.
				splashPos.y = waterModel.transform.position.y + 2.5f + 0.1f;
				splashEffect.PlayEffect (splashPos, 0);
				SingletonMonoBehaviour<SoundManager>.Instance.Play (SoundType.SE, this.splashSound);
			}
		}
	}
}
