/*
 * Lights a set of hint sprites while the player is in this box trigger. Entering, or staying
 * without a hint shown, turns them white and starts a flashing loop. Leaving stops the loop, greys
 * them and disables the collider, so the spot works once. Other code can call Hide to end the hint
 * early.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
[RequireComponent(typeof(BoxCollider))]
public class TutorialSpot : MonoBehaviour
{
    [SerializeField] List<SpriteRenderer> imageList;

    bool isShow;
    Coroutine cor;

    void Awake()
    {
        for (int i = 0; i < imageList.Count; i++)
        {
            imageList[i].color = Color.gray;
        }
    }

    /// <summary>
    /// Catches a player already inside, who sends no enter event. The isShow check keeps the flash
    /// from restarting every physics step.
    /// </summary>
    void OnTriggerStay(Collider coll)
    {
        if (coll.CompareTag("Player") && !isShow)
        {
            Show();
        }
    }

    void OnTriggerEnter(Collider coll)
    {
        if (coll.CompareTag("Player"))
        {
            Show();
        }
    }

    void OnTriggerExit(Collider coll)
    {
        if (coll.CompareTag("Player"))
        {
            Hide();
        }
    }

    void Show()
    {
        isShow = true;
        for (int i = 0; i < imageList.Count; i++)
        {
            imageList[i].color = Color.white;
        }

        // Stops the previous loop so that only one flash coroutine runs.
        if (cor != null)
        {
            StopCoroutine(cor);
        }
        cor = StartCoroutine(Frash());
    }

    public void Hide()
    {
        if (isShow)
        {
            isShow = false;

            if (cor != null)
            {
                StopCoroutine(cor);
            }

            for (int i = 0; i < imageList.Count; i++)
            {
                imageList[i].color = Color.gray;
                imageList[i].enabled = true;
            }

            GetComponent<Collider>().enabled = false;
        }
    }



    /// <summary>
    /// Alternates sprite pairs 0/2 and 1/3 with phases of 0.25s and 0.7s, swapping them each cycle.
    /// The list needs at least four entries. Real-time waits keep it flashing while time scale is
    /// zero.
    /// </summary>
    IEnumerator Frash()
    {
        bool sign = false;

        while (true)
        {
            imageList[0].enabled = sign;
            imageList[2].enabled = sign;
            imageList[1].enabled = !sign;
            imageList[3].enabled = !sign;

            yield return new WaitForSecondsRealtime(0.25f);

            imageList[0].enabled = !sign;
            imageList[2].enabled = !sign;
            imageList[1].enabled = sign;
            imageList[3].enabled = sign;

            yield return new WaitForSecondsRealtime(0.7f);
            sign = !sign;
        }
    }
}
