/*
 * Shows or hides a button depending on which Android channel AdsManager reports. The back key uses
 * MarReceive's exit when it supports one, and otherwise quits the app.
 */
using UnityEngine;
using UnityEngine.UI;

public class Hutui : MonoBehaviour
{
    /// <summary>
    /// Set only in Start, so it stays null until this component has started.
    /// </summary>
    public static Hutui instance;
    public GameObject OppoMoreGame;

    // Start is called before the first frame update
    void Start()
    {
        instance = this;
        // Runs before ShowMoreGame reads AdsManager.ChannelName.
        AdsManager.Instance.GetChannelName();
        ShowMoreGame();
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            if (MarReceive.GetInstance().isSupportExit())
            {
                MarReceive.GetInstance().Exit();
            }
            else
            {
                Application.Quit();
            }
        }
    }

    public void MoreGame()
    {
        AdsManager.Instance.OpenMoreGame();
    }

    public void ShowMoreGame()
    {
        if (AdsManager.ChannelName == AdsManager.AndroidChannelName.Oppo)
        {
            OppoMoreGame.SetActive(true);
        }
        else
        {
            OppoMoreGame.SetActive(false);
        }
        // Runs on every call, whichever channel matched.
        AdsManager.Instance.SucceedClockAds();
    }
}
