/*
 * Plays the player's visual and sound effects in answer to provider events: the brake sound, light
 * and camera zoom on speed-up, crash bursts tinted with the skin colour, a blow-up that launches
 * nearby obstacles, a barrier on revival and the goal sound. Prepare must run first, since it
 * fetches the provider and subscribes every handler. The brake sound started in OnBrake is stopped
 * by clip name both when braking ends and on deactivation.
 */
using System.Linq;
using UnityEngine;
using Dralavel;

public class PlayerEffect : ActorEffect
{
	[SerializeField] private BaseEffect explodeEffect;
	[SerializeField] private BaseEffect barrierEffect;
	[SerializeField] private BaseEffect crashEffect;
	[SerializeField] private BaseEffect speedyEffect;
	[SerializeField] private BaseEffect praiseEffect;
	[SerializeField] private AudioClip impactSound;
	[SerializeField] private AudioClip brakeSound;
	[SerializeField] private AudioClip crashSound;
	[SerializeField] private AudioClip goalSound;
	[SerializeField] private Light frontlight;
	/// <summary>
	/// Halved into the search size, so 5 gives 2.5 per axis.
	/// </summary>
	[SerializeField, Range(0.1f, 20f)] private float explodeRange = 5f;
	private PlayerProvider provider;
	private float timer;

	public PlayerEffect() { }

	public void Prepare()
	{
		provider = GetComponent<PlayerProvider>();
		provider.onBrakeAction += OnBrake;
		provider.onEndBrakeAction += OnEndBrake;
		provider.onBecomeNormalAction += BecomeNormal;
		provider.onPowerUpAction += PowerUp;
		provider.onDeactivateAction += Deactivate;
		provider.onGoalAction += OnGoal;
		provider.onReactivateAction += Reactivate;
		provider.onBlowUpAction += PlayBlowUpEffect;
		provider.onCrashedWallAction += OnCrashedWall;
		provider.onCrashedObstacleAction += OnCrashedObstacle;
		provider.onJumpAction += OnJump;
		provider.onLandAction += OnLand;
	}

	public override void Init()
    {
    }

	private void Deactivate(Obstacle opp, float speedRate)
	{
		// Stops the brake sound by clip name, so a brake in progress does not keep playing after a
		// crash.
		SingletonMonoBehaviour<SoundManager>.Instance.Stop(SoundType.SE, brakeSound.name, -1);
	}

	private void Reactivate()
    {
        ShowBarrier();
    }

	private void PlayBlowUpEffect()
	{
		Vector3 pos = transform.position;
		Vector3 size = Vector3.one * explodeRange / 2f;
		int layer = LayerMask.GetMask("Obstacle");

		// Searches only the Obstacle layer; each hit must carry a MapModel, and its MapObj is
		// launched.
		MapObject[] inRange = ObjectSearcher.GetObject(ObjectSearcher.Form.Sphere, pos, size, layer).Select(n => n.GetComponent<MapModel>().MapObj).ToArray();

        for (int i = 0; i < inRange.Length; i++)
        {
            inRange[i].Lanch();
        }
		
		explodeEffect.Play();

		SingletonMonoBehaviour<SoundManager>.Instance.Play(SoundType.SE, impactSound, SoundManager.Space.TwoD, 0, 0.8f);
	}

	private void ShowBarrier()
	{
		barrierEffect.PlayEffect<Vector3>(transform.position);
	}

	/// <summary>
	/// Reverses PowerUp: the spot angle goes back from 50 to 40 and intensity from 20 to 10, the
	/// zoom in is stopped and a zoom out is played.
	/// </summary>
	private void BecomeNormal()
	{
		frontlight.spotAngle = 40f;
		frontlight.intensity = 10f;

		SingletonMonoBehaviour<CameraProvider>.Instance.StopAction(CameraFunctionType.ZOOM_IN);
		SingletonMonoBehaviour<CameraProvider>.Instance.PlayAction(CameraFunctionType.ZOOM_OUT, 0.25f, 45);

		speedyEffect.Stop();
	}

	private void PowerUp()
	{
		frontlight.spotAngle = 50f;
		frontlight.intensity = 20f;

		SingletonMonoBehaviour<CameraProvider>.Instance.PlayAction(CameraFunctionType.ZOOM_IN, 0.25f, 50);
		speedyEffect.Play();
	}
	
	private void OnBrake(float speedRate)
	{
		// No brake sound is played once the state is Goal.
		if (provider.MyState != ActorState.State.Goal)
		{
			SingletonMonoBehaviour<SoundManager>.Instance.Play(SoundType.SE, brakeSound, SoundManager.Space.TwoD, 0, 0.8f);
		}
	}

	private void OnEndBrake(bool isMove)
	{
		SingletonMonoBehaviour<SoundManager>.Instance.Stop(SoundType.SE, brakeSound.name, -1);
	}

	/// <summary>
	/// Same as the obstacle crash, plus a camera shake.
	/// </summary>
	private void OnCrashedWall()
	{
		CarSkin currentModel = GetComponent<PlayerProvider>().MyCarSkin;
		crashEffect.PlayEffect<Gradient>(currentModel.ThemaColor);
		SingletonMonoBehaviour<SoundManager>.Instance.Play(SoundType.SE, crashSound, SoundManager.Space.TwoD, 0, 0.8f);
        SingletonMonoBehaviour<CameraProvider>.Instance.PlayAction(CameraFunctionType.SHAKE, 0.6f, 0.3f);
    }

	private void OnCrashedObstacle()
	{
		CarSkin currentModel = GetComponent<PlayerProvider>().MyCarSkin;
		crashEffect.PlayEffect<Gradient>(currentModel.ThemaColor);
		SingletonMonoBehaviour<SoundManager>.Instance.Play(SoundType.SE, crashSound, SoundManager.Space.TwoD, 0, 0.8f);
	}

	private void OnGoal()
	{
		SingletonMonoBehaviour<SoundManager>.Instance.Play(SoundType.SE, goalSound, SoundManager.Space.TwoD, 0, 0.8f);
	}

	private void OnJump()
	{
		// Stamps the jump time; OnLand subtracts it from the landing time, so a jump at 10.0 s and
		// a landing at 11.5 s give 1.5 s.
		timer = Time.time;
	}

	private void OnLand()
	{
		float time = Time.time - timer;
	}

	/// <summary>
	/// Gets a praise effect from ObjectPutter and plays it 4 units ahead of the car along its
	/// forward direction.
	/// </summary>
	public void OnPraise()
	{
		BaseEffect effect = SingletonMonoBehaviour<ObjectPutter>.Instance.PutObject(SpawnerType.PraiseEffect).GetComponent<BaseEffect>();
		effect.PlayEffect<Vector3>(transform.position + transform.forward * 4f);
	}
}
