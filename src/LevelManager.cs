/*
 * Keeps the player's zero-based level, loads it from encrypted PlayerPrefs when the singleton
 * wakes and saves it again on each Increase. It also passes run progress to an on-screen
 * LevelGauge.
 */
using UnityEngine;
using Dralavel;
using HyperCasual;

public class LevelManager : SingletonMonoBehaviour<LevelManager>
{
    private const string Key = "CurrentLevel";
    [SerializeField]
    private LevelGauge levelGauge;

    public int CurrentLevel
    {
        get;private set;
    }
    public int NextLevel
    {
        get
        {
            return CurrentLevel + 1;
        }
    }
    /// <summary>
    /// Same value as NextLevel: a stored level 0 is shown as level 1.
    /// </summary>
    public int ShownCurrentLevel
    {
        get
        {
            return CurrentLevel+1;
        }
    }

	/// <summary>
	/// The shown level capped at 999, used as near-miss points: index 4 gives 5 points, and index
	/// 1500 gives 999.
	/// </summary>
	public int CurrentAddScore {
		get
		{
			const int maxAddScore = 999;
			return Mathf.Min (ShownCurrentLevel, maxAddScore);
		}

    }

    /// <summary>
    /// Increase stops once the index reaches 9998, so the highest shown level is 9999.
    /// </summary>
    private const int maxLevel = 9998;

    protected override void Awake()
    {
        base.Awake();
        SetParent(GameStructure.Type.Manager);

        if(levelGauge == null)
        {
            // Fallback when no gauge is assigned. It needs an active object named MainCanvas with
            // a LevelGauge below it, or later UpdateProgress calls fail.
            levelGauge = GameObject.Find("MainCanvas").GetComponentInChildren<LevelGauge>();
        }
        Init();
    }

    public void UpdateProgress(float progressRate)
    {
        levelGauge.UpdateProgressBar(progressRate, 0.25f);
    }
    private void Init()
    {
        CurrentLevel = HyperCasual.IOUtility.PlayerPrefs.LoadEncryptedInt(Key, 0);
    }

    public void Increase()
    {
		if (maxLevel > this.CurrentLevel) {
			this.CurrentLevel++;
			this.ResistLevel ();
		}
    }

    private void ResistLevel()
    {
        HyperCasual.IOUtility.PlayerPrefs.SaveEncryptedInt(Key, this.CurrentLevel);
    }

    /// <summary>
    /// Writes only the stored value and then calls GameManager.Retry.
    /// </summary>
    public void ChangeLevel(int num)
    {
        HyperCasual.IOUtility.PlayerPrefs.SaveEncryptedInt(Key, num);
		SingletonMonoBehaviour<GameManager>.Instance.Retry ();
    }
}
