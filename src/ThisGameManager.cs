/*
 * Drives the session flow on top of GameManager: on startup it prepares the player and builds the
 * stage, then reacts to start, game over, continue, level clear, retry and next-level requests by
 * switching UI panels, recording stage results and rebuilding or reloading. A flag stored through
 * IOUtility.PlayerPrefs lets TransGarageNow reload the scene and have EnableToStartGame open the
 * shop right after the reload, optionally unlocking a colour as well. continuedCount grows with
 * each Continue and is reported, then reset, on LevelClear.
 */
using System.Collections;
using Dralavel;
using HyperCasual.StageSystem;
using UnityEngine;
using HyperCasual;
using IOUtility = HyperCasual.IOUtility;

public class ThisGameManager : GameManager {
    [SerializeField]
    PlayerProvider playerProvider;

    [SerializeField]
    Terrain terrain;

    [SerializeField]
    bool isSeamless;

    [SerializeField]
    GameObject loadingWindow;

    [SerializeField]
    SkinList skinList;

    /// <summary>
    /// Persisted flag key; the same key with "_color" appended marks a pending colour unlock.
    /// TransGarageNow writes both and EnableToStartGame clears them after use.
    /// </summary>
    const string showGarageKey = "IsShowGarage";

    public PlayerProvider Player {
        get {
            return playerProvider;
        }
    }

    protected override void Awake() {
        base.Awake();

        Init();
    }

    void Init() {
        ScoreManager.Instance.Init();
    }

    void Start() {
        Fetch();
    }

    /// <summary>
    /// The loading window is shown and hidden again within this same call, and the tutorial is
    /// switched off before the stage is built, so level 0 takes the normal table in CreateStage.
    /// </summary>
    void Fetch() {
        loadingWindow.SetActive(true);
        ((ThisStageManager)StageManager.Instance).UpdateUseTutorial(false);
        EnableToStartGame();
    }

    void EnableToStartGame() {
        loadingWindow.SetActive(false);

        playerProvider.Prepare();
        playerProvider.Init();

        PrepareGame();

        // After a reload requested by TransGarageNow, open the shop and clear the flag so later
        // loads start normally; the colour flag is only checked inside this branch.
        if(IOUtility.PlayerPrefs.LoadEncryptedBool(showGarageKey, false)) {
            PanelSwitcher.Instance.SwitchEvent(PanelType.Shop);
            IOUtility.PlayerPrefs.SaveEncryptedBool(showGarageKey, false);

            if(IOUtility.PlayerPrefs.LoadEncryptedBool(showGarageKey + "_color", false)) {
                skinList.UnlockNewColorByAds();
                IOUtility.PlayerPrefs.SaveEncryptedBool(showGarageKey + "_color", false);
            }
        }
    }

    public override void PrepareGame() {
        MoneyManager.Instance.ResetEarnMoney();

        panelSwitcher.SwitchEvent(PanelType.Title);
        panelSwitcher.ShowEvent(PanelType.Game);

        StageManager.Instance.CreateStage();

        FadeManager.Instance.FadeIn(Color.black, 0.2f);
    }

    public override void StartGame() {
        panelSwitcher.HideEvent(PanelType.Title);

        playerProvider.Activate();

        var currentLevel = LevelManager.Instance.CurrentLevel;
        StageScoreManager.Default.StartStage(currentLevel);
    }

    /// <summary>
    /// The failure is recorded at once; the continue panel appears half a second later through
    /// PlayFinishing.
    /// </summary>
    public override void GameOver() {
        var currentLevel = LevelManager.Instance.CurrentLevel;
        
        StageScoreManager.Default.Fail(currentLevel);


        StartCoroutine(PlayFinishing());
    }

    /// <summary>
    /// Each continue is counted so LevelClear can report how many were used on this level.
    /// </summary>
    public override void Continue() {
        continuedCount++;

        panelSwitcher.HideEvent(PanelType.Continue);

        playerProvider.Reactivate();
    }

    public override void LevelClear() {
        OnGoal.Invoke();

        StageScoreManager.Default.Success(
            LevelManager.Instance.CurrentLevel,
            ScoreManager.Instance.CurrentScore,
            continuedCount
        );

        // Reset so the next level's count starts from zero.
        continuedCount = 0;

        panelSwitcher.ShowEvent(PanelType.LevelClear);
    }

    public override void Retry() {
        // Earned money is saved and the score reset before the scene reloads.
        MoneyManager.Instance.SaveEarnMoney();
        ScoreManager.Instance.ResetCurrentScore();

        LoadScene();
    }

    public void TransNextLevel() {
        // シームレスならシーンを遷移させる
        if(isSeamless) {
            LoadScene();
            return;
        }

        // The non-seamless path rebuilds the level in place: terrain and environment are
        // refreshed, a new stage is created, and the player is moved onto its current floor while
        // WaitMakingNextLevel runs the camera catch-up.
        CameraProvider.Instance.UpdateIsTracking(true);

        terrain.Init();

        EnvironmentManager.Instance.Refresh();

        StageManager.Instance.CreateStage();

        panelSwitcher.HideEvent(PanelType.LevelClear);
        panelSwitcher.HideEvent(PanelType.Game);

        StartCoroutine(WaitMakingNextLevel());

        playerProvider.transform.position = playerProvider.CurrentFloor.MyWorldPos;
    }

    /// <summary>
    /// Sets the flags that EnableToStartGame reads after the reload, then reloads the scene.
    /// </summary>
    public void TransGarageNow(bool isUnlockNewColor = false) {
        IOUtility.PlayerPrefs.SaveEncryptedBool(showGarageKey, true);
        if(isUnlockNewColor) {
            IOUtility.PlayerPrefs.SaveEncryptedBool(showGarageKey + "_color", true);
        }
        LoadScene();
    }

    /// <summary>
    /// Waits one frame, lets the tracker move at speed 3 until its distance is 25 or less, shows
    /// the title and game panels, and one second later raises the tracker speed to 8.
    /// </summary>
    IEnumerator WaitMakingNextLevel() {
        yield return null;

        var tracker = CameraProvider.Instance.Tracker;

        tracker.UpdateSpeed(3);

        while(25.0f < tracker.CurrentDistance()) {
            yield return null;

            continue;
        }

        panelSwitcher.SwitchEvent(PanelType.Title);
        panelSwitcher.ShowEvent(PanelType.Game);

        yield return new WaitForSeconds(1.0f);

        tracker.UpdateSpeed(8);
    }

    IEnumerator PlayFinishing() {
        yield return new WaitForSeconds(0.5f);
        // 処理を待ってから
        panelSwitcher.ShowEvent(PanelType.Continue);

        yield return null;
    }

    /// <summary>
    /// Editor context-menu action that wipes every PlayerPrefs entry, the garage flags included.
    /// </summary>
    [ContextMenu("DeletePlayerPrefsData")]
    public void DeletePlayerPrefsData() {
        PlayerPrefs.DeleteAll();
    }
}
