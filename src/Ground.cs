/*
 * A roadside ground tile. A collision with the Player-tagged object, while it is Operational,
 * makes the player crash into the wall and stops the camera tracking.
 */
using UnityEngine;
using Dralavel;

public class Ground : BaseSide {

    private void OnCollisionEnter(Collision coll) {
        Debug.Log("coll:" + coll.transform.name);
        if (coll.transform.CompareTag("Player")) {
            var player = coll.transform.GetComponent<PlayerProvider>();
            if (player.MyState == ActorState.State.Operational) {
                coll.transform.GetComponent<PlayerProvider>().OnCrashedWall();
                CameraProvider.Instance.UpdateIsTracking(false);
            }
        }
    }
}
