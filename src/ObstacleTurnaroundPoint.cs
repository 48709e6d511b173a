/*
 * Trigger at either end of a turning section. The start point switches an entering obstacle to
 * waypoint movement along the given points, and the end point switches it back to straight
 * movement.
 */
using UnityEngine;
using Dralavel;

public class ObstacleTurnaroundPoint : MonoBehaviour
{
    Vector3[] wayPoints;

    [SerializeField]
    private bool isStart = true;

    public void Init(Vector3[] wayPoints)
    {
        this.wayPoints = wayPoints;
    }

    private void OnTriggerEnter(Collider col)
    {
        if (col.gameObject.CompareTag("Obstacle"))
        {
            // Every collider tagged Obstacle needs a MapModel whose MapObj is an Obstacle, or this
            // line throws.
            var obstacle = ((Obstacle)col.GetComponent<MapModel>().MapObj);

            if(!isStart)
            {
                obstacle.IsKinematic = true;
                return;
            }

            obstacle.IsKinematic = false;
            obstacle.WayPointMover.Init(wayPoints);
        }
    }
    
}
