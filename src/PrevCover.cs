/*
 * A trigger zone that ends the tutorial time stop when the player is inside and acts. Acting means
 * either a touch ending, or both a touch-free frame and a held or moving touch frame, in any
 * order. It then blocks further use of the time stop and disables its own collider, so this fires
 * once.
 */
using UnityEngine;
using Dralavel;

public class PrevCover : MonoBehaviour
{
    [SerializeField] private TutorialTimeStop timerStop = null;

    /// <summary>
    /// Both flags persist across frames and are never reset, so they may be set during different
    /// stays.
    /// </summary>
    private bool isStop;
    private bool isMove;
    
    private void OnTriggerStay(Collider coll)
    {
        if (coll.CompareTag("Player"))
        {
            switch (TapUtility.GetTouchInfo())
            {
                case TouchInfo.Ended:
                    timerStop.canUse = false;
                    GetComponent<Collider>().enabled = false;
                    timerStop.NeedlessTimeStop();
                    break;
                case TouchInfo.None:
                    isStop = true;
                    break;
                case TouchInfo.Moved:
                case TouchInfo.Stationary:
                    isMove = true;
                    break;
            }
            if (isStop && isMove)
            {
                timerStop.canUse = false;
                GetComponent<Collider>().enabled = false;
                timerStop.NeedlessTimeStop();
            }
        }
    }
}
