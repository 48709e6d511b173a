/*
 * Particle ring whose radius grows with the parameter passed in.
 */
using Dralavel;
using UnityEngine;

public class RingFragmentEffect : BaseEffect
{
	private void Start ()
	{
		transform.localPosition = Vector3.up * 0.3f;
	}

	public override void PlayEffect<T> (T param)
	{
		ParticleSystem.ShapeModule shape = this.MyEffect.shape;
		// The parameter must be a boxed float; 0 gives radius 1 and 20 gives 4.5.
		shape.radius = Mathf.Lerp (1, 4.5f, (float) (object) param / 20f);
		
		this.Play ();
	}
}
