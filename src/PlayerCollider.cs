/*
 * Switches the player's child collider on and off with game state and passes collisions on to the
 * provider. Awake subscribes to the provider events, but Prepare must run before any of them fire,
 * since Prepare finds the collider they switch.
 */
using Dralavel;
using UnityEngine;

public class PlayerCollider : MonoBehaviour
{
    private PlayerProvider provider;
    private Collider myCollider;

    public PlayerCollider() { }

    private void Awake()
    {
        provider = GetComponent<PlayerProvider>();
        provider.onDeactivateAction += Deactivate;
        provider.onGoalAction += OnGoal;
        provider.onReactivateAction += Reactivate;
    }

    public void Prepare()
    {
        myCollider = GetComponentInChildren<Collider>();
    }

    public void Init()
    {
        myCollider.enabled = true;
    }

    private void Deactivate(Obstacle opp, float speedRate)
    {
        myCollider.enabled = false;
    }

    private void Reactivate()
    {
        myCollider.enabled = true;
    }

    private void OnGoal()
    {
        myCollider.enabled = false;
    }

    /// <summary>
    /// Hands the transform of whatever was hit to the provider.
    /// </summary>
    private void OnCollisionEnter(Collision coll)
    {
        provider.OnCollideEnter(coll.gameObject.transform);
    }
}
