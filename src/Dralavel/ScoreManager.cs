/*
 * Singleton that keeps the current score and the best score, stored under two keys through an
 * encrypted PlayerPrefs wrapper. It notifies the score observer on each increase or decrease.
 * Awake creates missing observers. Init loads the stored values and must run before the score is
 * used. ResetCurrentScore saves a beaten best and clears the current score.
 */
using UnityEngine;
using HyperCasual.IOUtility;

namespace Dralavel
{
	public class ScoreManager : SingletonMonoBehaviour<ScoreManager>
	{
		const string Key = "CurrentScore";
		const string BestScoreKey = "BestScore";
		const int MaxScore = 999999999;

		public int CurrentScore { get; private set; }
		public int CurrentBestScore { get; private set; }
		public int AdditionalScore { get; private set; }
		public bool IsBestScore { get; private set; }

		[SerializeField] Observer scoreObserver;
		[SerializeField] Observer bestScoreObserver;

        protected override void Awake()
        {
            base.Awake();
            transform.SetParent(SingletonMonoBehaviour<GameStructure>.Instance.GetTrans(GameStructure.Type.Manager));

            InitObserver();
        }

        void InitObserver()
        {
            if(scoreObserver == null)
            {
                var scoreObj = new GameObject("ScoreObserver");
                scoreObserver = scoreObj.AddComponent<ScoreObserver>();
                scoreObj.transform.SetParent(SingletonMonoBehaviour<GameStructure>.Instance.GetTrans(GameStructure.Type.Observer));
            }

            // Unless one is assigned, the best-score observer is only created from level 1 on;
            // below that it stays null and Init skips it.
            if(bestScoreObserver == null && SingletonMonoBehaviour<LevelManager>.Instance.CurrentLevel >= 1)
            {
                var bestScoreObj = new GameObject("BestScoreObserver");
                bestScoreObserver = bestScoreObj.AddComponent<BestScoreObserver>();
                bestScoreObj.transform.SetParent(SingletonMonoBehaviour<GameStructure>.Instance.GetTrans(GameStructure.Type.Observer));
            }
        }


        public void Init()
        {
            // CurrentBestScore is only read here; ResetCurrentScore later writes a new best to
            // storage without changing this property.
            CurrentScore = HyperCasual.IOUtility.PlayerPrefs.LoadEncryptedInt(Key, 0);
            CurrentBestScore = HyperCasual.IOUtility.PlayerPrefs.LoadEncryptedInt(BestScoreKey, 0);
            AdditionalScore = 0;
            UpdateScore();

            if(bestScoreObserver != null)
            {
                bestScoreObserver.Notify();
            }
        }

        public void Increase(int value)
        {
			// AdditionalScore keeps the requested value even when the total is capped, so
			// 999999990 plus 20 gives 999999999 with AdditionalScore 20.
			AdditionalScore = value;

			if (MaxScore < CurrentScore + value)
			{
				CurrentScore = MaxScore;
			}
			else
			{
				CurrentScore += AdditionalScore;
			}

			UpdateScore();
        }

		public void Increase(int value, Vector3 worldPos, string message = "")
		{
			AdditionalScore = value;

			if (MaxScore < CurrentScore + value)
			{
				CurrentScore = MaxScore;
			}
			else
			{
				CurrentScore += AdditionalScore;
			}

			UpdateScore(worldPos, message);
		}

        public void Decrease(int value)
        {
            // Scores floor at 0; AdditionalScore is left unchanged.
            CurrentScore -= value;
            if(CurrentScore < 0)
            {
                CurrentScore = 0;
            }
            UpdateScore();
        }

		public void ResetCurrentScore()
		{
            // Compared with the best score loaded in Init.
            if (CurrentBestScore < CurrentScore)
            {
                HyperCasual.IOUtility.PlayerPrefs.SaveEncryptedInt(BestScoreKey, CurrentScore);
            }
			CurrentScore = 0;
			SaveCurrentScore();
		}

		public void SaveCurrentScore()
		{
			HyperCasual.IOUtility.PlayerPrefs.SaveEncryptedInt(Key, CurrentScore);
		}

		void UpdateScore()
		{
			scoreObserver.Notify();
		}

		void UpdateScore(Vector3 pos, string message)
		{
			// A null message is not equal to string.Empty, so it takes the two-argument Notify.
			if(message == string.Empty)
			{
				scoreObserver.Notify(pos);
			}
			else
			{
				scoreObserver.Notify(pos, message);
			}
		}
	}
}
