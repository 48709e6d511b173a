/*
 * Pauses the game for a tutorial hint. If canUse is set when the player enters, it fades time
 * scale and the directional light to zero and waits while the touch is held. It then restores
 * both, releases the road and hides the hint spot. Otherwise, or through NeedlessTimeStop, it only
 * releases the road.
 */
using Dralavel;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TutorialTimeStop : MonoBehaviour
{
    [SerializeField] TutorialStop myRoad;
    [SerializeField] private TutorialSpot spot;

    private DirectionalLight myLight;

    [HideInInspector] public bool canUse = true;

    void Awake()
    {
        myLight = FindObjectOfType<DirectionalLight>();
    }

    void OnTriggerEnter(Collider coll)
    {
        if (coll.CompareTag("Player"))
        {
            if (!canUse)
            {
                myRoad.OnRelease();
                // The collider is disabled in both branches, so the stop fires only once.
                GetComponent<Collider>().enabled = false;
            }
            else
            {
                StartCoroutine(TimerStoper());
                GetComponent<Collider>().enabled = false;
            }
        }
    }

    public void NeedlessTimeStop()
    {
        myRoad.OnRelease();
        GetComponent<Collider>().enabled = false;
    }

    IEnumerator TimerStoper()
    {
        var info = TapUtility.GetTouchInfo();

        TimeController.Instance.FadeTimer(1f, 0f, 0.2f);
        myLight.UpdateIntensity(1f, 0f, 0.2f);

        // The loop runs only if a touch is already moving or held on entry. Otherwise time is
        // restored right after the fade starts. Waiting on null frames still advances at time
        // scale zero.
        while (info == TouchInfo.Moved || info == TouchInfo.Stationary)
        {
            yield return null;

            info = TapUtility.GetTouchInfo();

            if (info == TouchInfo.Ended || info == TouchInfo.None)
            {
                break;
            }
        }

        TimeController.Instance.UpdateTimeScale(1f);
        myLight.UpdateIntensity(1f, 0.2f);

        myRoad.OnRelease();

        yield return new WaitForSeconds(0.1f);

        spot.Hide();
    }
}
