/*
 * Switches the vehicle's exhaust smoke and tyre trails in response to events raised by the
 * PlayerProvider on the same GameObject. Prepare subscribes the handlers, and Init then sets the
 * normal state. A power-up swaps to the power smoke and shows the power trail. Braking shows the
 * brake trail, which is hidden when braking ends while moving or on a train collision.
 */
using UnityEngine;
using Dralavel;

public class PlayerTail : MonoBehaviour
{
    [SerializeField] private BaseEffect normalSmoke = null;
    [SerializeField] private BaseEffect powerUpSmoke = null;
    [SerializeField] private PlayerTrace brakeTrace = null;
    [SerializeField] private PlayerTrace powerTrace = null;

    private void Awake()
    {
    }

    public void Prepare()
    {
        // Each call adds the handlers again, so calling Prepare twice makes every handler run
        // twice per event.
        var player = GetComponent<PlayerProvider>();

        player.onBrakeAction += OnBrake;
        player.onEndBrakeAction += OnEndBrake;
        player.onBecomeNormalAction += BecomeNormal;
        player.onPowerUpAction += PowerUp;

        player.onDeactivateAction += Deactivate;
    }

    public void Init()
    {
        BecomeNormal();
    }

    private void PowerUp()
    {
        normalSmoke.Stop();
        powerUpSmoke.Play();
        powerTrace.Activate();
    }

    private void BecomeNormal()
    {
        powerUpSmoke.Stop();
        normalSmoke.Play();
        powerTrace.Deactivate();
    }

    private void Deactivate(Obstacle opp, float speedRate)
    {
        // Only a train collision hides the brake trail here; other obstacles or a null opponent
        // leave it as it is.
        if (opp != null && opp.MySpawnerType == SpawnerType.Train)
        {
            brakeTrace.Deactivate();
        }
    }

    private void OnBrake(float speedRate)
    {
        brakeTrace.Activate();
    }

    private void OnEndBrake(bool isMove)
    {
        if (isMove)
        {
            brakeTrace.Deactivate();
        }
    }
}
