/*
 * Decides when to show the rating dialog, using persisted RateData. It records the outcome and
 * sends raters either to an email form or to the store page. Init must run first, because data
 * stays null until LoadData, and ShowRateDialog, Rate and Postpone all read it. The data goes
 * through IOUtility.PlayerPrefs as an encrypted object under RateDataKey, separate from
 * ObjectStorage.
 */
using UnityEngine;

namespace HyperCasual.Store.Rate
{
    public class RateManager : SettingsObject<RateManager>, IInitializable
    {
        #region Configurations
        private enum RateState
        {
            Unrated = 0,
            Rated,
            Refusal,
        }

        [System.Serializable]
        private class RateData
        {
            public RateState State;
            public int RateScore;
            public int CountToShow;
            
            /// <summary>
            /// The timestamp is kept as an invariant-culture string, so the serialized form parses
            /// the same way regardless of device culture.
            /// </summary>
            [SerializeField] private string changedStateDateTime;

            public RateData()
            {
                // MinValue makes the first interval check pass for any interval, so a new user can
                // be shown the dialog immediately.
                changedStateDateTime = System.DateTime.MinValue.ToString(System.Globalization.CultureInfo.InvariantCulture);
            }
            
            public System.DateTime ChangedStateDateTime
            {
                get
                {
                    return System.DateTime.Parse(changedStateDateTime, System.Globalization.CultureInfo.InvariantCulture);
                }
                set
                {
                    changedStateDateTime = value.ToString(System.Globalization.CultureInfo.InvariantCulture);
                }
            }
            
            /// <summary>
            /// True when at least the given interval has passed since the last state change,
            /// measured in local time.
            /// </summary>
            public bool IsAfterFromRateAction(UnityTimeSpan interval)
            {
                var diff = System.DateTime.Now - ChangedStateDateTime;
                return diff >= interval.ToTimeSpan();
            }
        }
        #endregion

        #region Assets
		[SerializeField] private GameObject rateDialogPrefab;

        /// <summary>
        /// Kept out of serialization; it refers to the runtime dialog instance only.
        /// </summary>
        [System.NonSerialized] private RateDialog dialog;
        #endregion
        #region Getway
        public int CountToShow => data.CountToShow;

        public int RateScore => data.RateScore;


        /// <summary>
        /// Loads the data once; later calls do nothing.
        /// </summary>
        public void Init()
        {
            if (!IsInitialized)
            {
                IsInitialized = true;
                LoadData();
            }
        }
        
        #endregion

        #region Registrations

        [Space]
        [SerializeField] private string titleLabelText = "Like our game?";
        
        /// <summary>
        /// After a postpone (state Unrated), the dialog is suppressed for 12 hours by default.
        /// After a refusal, it is suppressed for one year by default.
        /// </summary>
        [SerializeField] private UnityTimeSpan intervalOnPostponed = UnityTimeSpan.CreateFromTotalHours(12);
        
        [SerializeField] private UnityTimeSpan intervalOnRefused = UnityTimeSpan.OneYear;

        [SerializeField] private string rateLabelText = "Rate now";
        
        [SerializeField] private string refuseLabelText = "No, thanks";
        
        [SerializeField] private string postponeLabelText = "Remind me later";
        
        #region iOS
        [Header("iOS")]
        
        [SerializeField] private int appStoreId;

        /// <summary>
        /// IsValid treats this value as "not configured".
        /// </summary>
        private const int DefaultAppStoreId = 0;
        #endregion       
        
        #region Android
        [Header("Android")]

        [SerializeField] private string emailAdress = DefaultEmailAdress;

        // should never use your email default for stop human error
        private const string DefaultEmailAdress = "feedback@studio.example";

        #endregion

        #endregion



        #region Functions
        [System.NonSerialized] private RateData data;

        private const string RateDataKey = "RateData";

        /// <summary>
        /// Returns false without showing anything once the user has rated, or while the interval
        /// for the current state has not elapsed. Otherwise it shows the dialog and returns true.
        /// </summary>
        public bool ShowRateDialog()
        {
            switch(data.State)
            {
                case RateState.Rated:
                    return false;
                case RateState.Refusal:
                    if (!data.IsAfterFromRateAction(intervalOnRefused))
                    {
                        return false;
                    }
                    break;
                case RateState.Unrated:
                    if (!data.IsAfterFromRateAction(intervalOnPostponed))
                    {
                        return false;
                    }
                    break;
            }


            dialog = GetDialog();
            dialog.Show(titleLabelText);
            return true;
        }

        /// <summary>
        /// Creates the dialog from the prefab when none exists, including after a previous dialog
        /// destroyed itself in Hide.
        /// </summary>
        private RateDialog GetDialog()
        {
            if (dialog == null)
            {
                dialog = Instantiate(rateDialogPrefab).GetComponent<RateDialog>();
            }

            return dialog;
        }

        public void OpenReviewPage()
        {
            var url = string.Format("market://details?id={0}", Application.identifier);
            Application.OpenURL(url);
        }

        /// <summary>
        /// The subject and body are percent-escaped, so spaces and symbols survive inside the
        /// mailto link.
        /// </summary>
        public void OpenMailer(string subject, string body)
        {
            var url = string.Format("mailto:{0}?subject={1}&body={2}", emailAdress, System.Uri.EscapeDataString(subject), System.Uri.EscapeDataString(body));
            Application.OpenURL(url);
        }

        /// <summary>
        /// Scores 1 to 3 open a feedback email, for example a score of 3 goes to the mailer, while
        /// scores 4 and 5 open the store review page.
        /// </summary>
        public void Rate(int score)
        {
            SetState(RateState.Rated, score);

            if (score < 4)
            {
                var subject = string.Format("{0}({1}) Feedback", Application.productName, Application.version);
                OpenMailer(subject, "Please tell us what you didn't like: ");
            }
            else
            {
                OpenReviewPage();
            }
        }

        public void Postpone()
        {
            SetState(RateState.Unrated);
        }

        /// <summary>
        /// Each call stamps the current time and increments CountToShow, and saves immediately.
        /// Postpone stores a score of 0.
        /// </summary>
        private void SetState(RateState state, int score = 0)
        {
            data.State = state;
            data.RateScore = score;
            data.CountToShow++;
            data.ChangedStateDateTime = System.DateTime.Now;

            SaveData();
        }

        private void _RequestReview()
        {

        }
        
        /// <summary>
        /// Returns false and logs an error when either the App Store ID or the email address is
        /// still at its default.
        /// </summary>
        public bool IsValid()
        {
            // App ID
            if (appStoreId == DefaultAppStoreId)
            {
                Debug.LogError("You must set a vaild App ID in AppStore.");
                return false;
            }

            // Email
            if (emailAdress == DefaultEmailAdress)
            {
                Debug.LogError("You must set a vaild Email Adress.");
                return false;
            }

            return true;
        }

        #endregion

        #region Loading
        /// <summary>
        /// Falls back to fresh RateData when nothing is stored under the key.
        /// </summary>
        private void LoadData()
        {
            data = IOUtility.PlayerPrefs.LoadEncryptedObject<RateData>(RateDataKey);

            if(data == null)
            {
                data = new RateData();
            }
        }

        private void SaveData()
        {
            IOUtility.PlayerPrefs.SaveEncryptedObject(RateDataKey, data);
        }
        #endregion

        #region Debug
        /// <summary>
        /// Clears the stored key and resets the in-memory data, so the next ShowRateDialog behaves
        /// as it would for a new user.
        /// </summary>
        [ContextMenu("Reset UserData")]
        public void ResetData()
        {
            IOUtility.PlayerPrefs.DeleteEncryptedKey(RateDataKey);
            data = new RateData();
        }
        bool IInitializable.IsInitialized => IsInitialized;
        #endregion
    }
}
