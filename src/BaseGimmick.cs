/*
 * No-op hooks a floor calls after placing itself and after spawning each obstacle.
 */
using UnityEngine;

public abstract class BaseGimmick : MonoBehaviour
{
    public virtual void Prepare(BaseFloor myFloor)
    {
    }

    public virtual void OnSpawnObstacle(Obstacle obs)
    {
    }

    public virtual void Deactivate()
    {
    }
}
