/*
 * Plays a looping tap-and-hold hint. In the first 1.5 s phase, a circle grows under a pressed
 * finger while the hold message is bright. In the second, the circle hides, the finger lifts and
 * the release message brightens. After repeatCount cycles, every part fades over 1 s and the
 * viewer deactivates itself. Activation restarts the loop and deactivation stops it. On level 0 it
 * refuses to show when the stage uses the tutorial.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TapAndHoldOperationViewer : Dralavel.uGUIParts
{
    private Dralavel.ImageParts finger;
    private Dralavel.ImageParts tapArea;
    private List<Dralavel.BaseTextParts> messageList = new List<Dralavel.BaseTextParts>();
    private Coroutine cor;

    /// <summary>
    /// With the default 100 cycles of 3 s each, the hint runs about five minutes before fading.
    /// </summary>
    [SerializeField] private int repeatCount = 100;

    protected override void Awake()
    {
        base.Awake();
        this.Init();
    }

    /// <summary>
    /// Children are found by name, so Finger, Circle, TapAndHoldText and ReleaseText must exist.
    /// Message 0 is the hold text and message 1 the release text.
    /// </summary>
    private void Init()
    {
        finger = transform.Find("Finger").GetComponent<Dralavel.ImageParts>();
        tapArea = transform.Find("Circle").GetComponent<Dralavel.ImageParts>();
        messageList.Add(transform.Find("TapAndHoldText").GetComponent<Dralavel.BaseTextParts>());
        messageList.Add(transform.Find("ReleaseText").GetComponent<Dralavel.BaseTextParts>());
    }

    // アクティブにできるか
    protected override bool CanActivate()
    {
        if (Dralavel.SingletonMonoBehaviour<LevelManager>.Instance.CurrentLevel == 0)
        {
            if (((ThisStageManager)Dralavel.SingletonMonoBehaviour<Dralavel.StageManager>.Instance).IsUseTutorial)
            {
                this.Deactivate();
                return false;
            }
            return true;
        }
        return true;
    }

    /// <summary>
    /// Any running loop is stopped first, so two loops never drive the same parts.
    /// </summary>
    protected override void OnActivate()
    {
        base.OnActivate();
        if (cor != null)
        {
            StopCoroutine(this.cor);
        }
        this.cor = StartCoroutine(this.PlayShowing());
    }

    protected override void OnDeactivate()
    {
        base.OnDeactivate();
        if (cor != null)
        {
            StopCoroutine(this.cor);
        }
    }

    private IEnumerator PlayShowing()
    {
        if (!tapArea.IsActive)
        {
            tapArea.Activate();
        }
        // White with alpha 0, used as the fade-out target.
        Color transparent = Color.white - new Color(0, 0, 0, 1f);
        // A replay starts from the opaque colours the last fade-out took away.
        finger.ChangeColor(Color.white);
        tapArea.ChangeColor(Color.white);
        for (int i = 0; i < repeatCount; i++)
        {
            tapArea.ChangeScale(Vector3.zero);
            tapArea.Show();
            tapArea.ChangeScale(Vector3.one, 1.5f); 
            finger.transform.localRotation = Quaternion.Euler(30f, 0f, 0f);
            this.messageList[0].ChangeTextColor(Color.white);
            // The inactive message is dimmed to alpha 0.4 rather than hidden.
            this.messageList[1].ChangeTextColor(Color.white - new Color(0, 0, 0, 0.6f));
            yield return new WaitForSeconds(1.5f);
            tapArea.Hide();
            finger.transform.localRotation = Quaternion.Euler(0f, 0f, 0f);
            this.messageList[0].ChangeTextColor(Color.white - new Color(0, 0, 0, 0.6f));
            this.messageList[1].ChangeTextColor(Color.white);
            yield return new WaitForSeconds(1.5f);
        }

        // All four fades start together, and the 1 s wait below lets them finish before
        // deactivation.
        finger.ChangeColor(transparent, 1f);
        tapArea.ChangeColor(transparent, 1f);
        this.messageList[0].ChangeTextColor(transparent, 1f);
        this.messageList[1].ChangeTextColor(transparent, 1f);

        yield return new WaitForSeconds(1f);

        this.Deactivate();
    }
}
