/*
 * Trigger zone that awards near-miss points when an obstacle car enters it, unless the player is
 * in the GameOverI state. The points equal LevelManager.CurrentAddScore.
 */
using UnityEngine;
using Dralavel;

public class NearMissArea : MonoBehaviour
{
    private const string NearMissCountKey="NearMissCount";

    [SerializeField]
    private PlayerProvider playerProvider;

    private void OnTriggerEnter(Collider coll)
    {
        if (coll.CompareTag("Obstacle") && playerProvider.MyState != ActorState.State.Ignore)
        {
            var score =SingletonMonoBehaviour<LevelManager>.Instance.CurrentAddScore;
            var point = coll.ClosestPoint(transform.position);
            var x = point.x;
            // Keeps the score popup at least 1 unit sideways from the area: with the area at x 0,
            // a point at 0.4 moves to 2.4 and one at -0.5 moves to -2.5.
            if (Mathf.Abs(x - transform.position.x) < 1f)
            {
                point.x = x + (x < transform.position.x ? -2 : 2);
            }
            SingletonMonoBehaviour<ScoreManager>.Instance.Increase(score, point, LanguageTranslater.Loc("play.nearmiss"));
        }
    }
}
