/*
 * Settings object that keeps the player's lasting statistics in one encrypted PlayerPrefs record.
 * The record covers games played, login days and streak, scores, continues, keyed extension values
 * and virtual coin balances. Init loads the record once, removes duplicates from the score groups,
 * sorts them and stamps the first login date. Each mutating call changes the record, saves it at
 * once, then asks the achievement manager singleton to recheck the related achievements.
 * currentGames counts only the running session and is not saved.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using UnityEngine;
using HyperCasual.Utility;

namespace HyperCasual.User
{
    public class UserDataManager : SettingsObject<UserDataManager>, IInitializable
    {
        bool IInitializable.IsInitialized
        {
            get { return IsInitialized; }
        }

        private const string UserDataKey = "UserData";

        /// <summary>
        /// Deduplicated and sorted in Init, so duplicates or disorder set in the inspector are
        /// tolerated; for example {30, 10, 30} becomes {10, 30}.
        /// </summary>
        [SerializeField]
        private List<int> scoreGroups = new List<int>() {
            10, 20, 30, 40, 50
        };

        /// <summary>
        /// NonSerialized, so it starts at zero on each run.
        /// </summary>
        [System.NonSerialized]
        private int currentGames;
        [System.NonSerialized]
        private UserData data;

        /// <summary>
        /// Dates are kept as strings and the keyed values as two parallel lists, so the record
        /// holds only simple serializable fields.
        /// </summary>
        [Serializable]
        private class UserData
        {
            public int TotalGames = 0;
            public int TotalLoginDays = 0;
            public int ContinuousLoginDays = 0;
            [SerializeField]
            private string firstLongDateString;
            [SerializeField]
            private string lastLongDateString;
            public int BestScore = 0;
            public int TotalScore = 0;
            public int TotalContinues = 0;

            [SerializeField]
            private List<string> ExtensionValueKeys;
            [SerializeField]
            private List<ExtensionValue> ExtensionValues;
            public List<VirtualCoin> VirtualCoins;

            public UserData()
            {
                // DateTime.MinValue stands for "never"; Init tests for it, and Login turns it into
                // a very large day gap.
                firstLongDateString = DateTime.MinValue.ToString(CultureInfo.InvariantCulture);
                lastLongDateString = DateTime.MinValue.ToString(CultureInfo.InvariantCulture);
                ExtensionValueKeys = new List<string>();
                ExtensionValues = new List<ExtensionValue>();
                VirtualCoins = new List<VirtualCoin>();
            }

            public DateTime FirstLoginDate
            {
                get
                {
                    // Parsing with the invariant culture matches the setter, so the round trip
                    // does not depend on the device locale.
                    return DateTime.Parse(firstLongDateString, CultureInfo.InvariantCulture);
                }
                set
                {
                    firstLongDateString = value.ToString(CultureInfo.InvariantCulture);
                }
            }

            public DateTime LastLoginDate
            {
                get
                {
                    return DateTime.Parse(lastLongDateString, CultureInfo.InvariantCulture);
                }
                set
                {
                    lastLongDateString = value.ToString(CultureInfo.InvariantCulture);
                }
            }

            /// <summary>
            /// Not marked for serialization; it is rebuilt from the two lists on first access,
            /// pairing index i of ExtensionValueKeys with index i of ExtensionValues.
            /// </summary>
            private Dictionary<string, ExtensionValue> keyToValue;
            public Dictionary<string, ExtensionValue> KeyToValue
            {
                get
                {
                    if (keyToValue == null)
                    {
                        keyToValue = new Dictionary<string, ExtensionValue>();

                        for (var i = 0; i < ExtensionValueKeys.Count; i++)
                        {
                            // Dictionary.Add throws if the stored key list contains a duplicate.
                            keyToValue.Add(ExtensionValueKeys[i], ExtensionValues[i]);
                        }
                    }
                    return keyToValue;
                }
            }

            public List<string> Keys
            {
                get
                {
                    return ExtensionValueKeys;
                }
            }

            public List<ExtensionValue> Values
            {
                get
                {
                    return ExtensionValues;
                }
            }

            public ExtensionValue this[string key]
            {
                get
                {
                    ExtensionValue v;
                    if (KeyToValue.TryGetValue(key, out v))
                    {
                        return v;
                    }
                    return null;
                }
            }

            /// <summary>
            /// Updates the cache and both lists together to keep them aligned; an existing key is
            /// replaced in place at its index in the list.
            /// </summary>
            public void AddValue(string key, ExtensionValue value)
            {
                if (!KeyToValue.ContainsKey(key))
                {
                    ExtensionValues.Add(value);
                    ExtensionValueKeys.Add(key);
                    KeyToValue[key] = value;
                }
                else
                {
                    KeyToValue[key] = value;
                    ExtensionValues[ExtensionValueKeys.IndexOf(key)] = value;
                }
            }

            public bool HasKey(string key)
            {
                return KeyToValue.ContainsKey(key);
            }

            public int GetBest(string key, int defaultValue = 0)
            {
                // A missing key gives defaultValue, so GetBest("x") returns 0 when "x" was never
                // registered.
                return this[key]?.Best ?? defaultValue;
            }

            public int GetTotal(string key, int defaultValue = 0)
            {
                return this[key]?.Total ?? defaultValue;
            }
        }

        [Serializable]
        public class ExtensionValue
        {
            public int Best;
            public int Total;

            /// <summary>
            /// Every value adds to Total, but Best changes only on a strict improvement. Example:
            /// with Best 10 and Highest, 12 sets Best to 12 and returns true, while 10 returns
            /// false; with Lowest, 8 would set Best to 8.
            /// </summary>
            public bool RegisterNewParam(int value, BestIs bestIs)
            {
                Total += value;
                var isNewBest = bestIs == BestIs.Highest ? value > Best : value < Best;
                if (isNewBest)
                {
                    Best = value;
                }
                return isNewBest;
            }
        }

        [Serializable]
        public class VirtualCoin
        {
            [SerializeField]
            private string key;
            [SerializeField]
            private long accumulation;
            [SerializeField]
            private long current;

            public event Action OnChanged;

            /// <summary>
            /// Internal, so outside code obtains coins through GetVirtualCoin, which adds them to
            /// the saved list.
            /// </summary>
            internal VirtualCoin(string key)
            {
                this.key = key;
            }

            public string Key
            {
                get
                {
                    return key;
                }
            }

            /// <summary>
            /// 累積SE値
            /// </summary>
            public long Accumulation
            {
                get { return accumulation; }
                internal set { accumulation = value; }
            }

            /// <summary>
            /// 現在の残高
            /// </summary>
            public long Current
            {
                get { return current; }
                internal set { current = value; }
            }

            /// <summary>
            /// SEを獲得する
            /// </summary>
            /// <param name="value"></param>
            internal void EarnVirtualCoin(int value)
            {
                // Negative and zero amounts are ignored, with no logging and no event.
                if (value < 0)
                {
                    return;
                }
                if (value == 0)
                {
                    return;
                }
                // Accumulation counts lifetime earnings, while Current is the spendable balance.
                accumulation += value;
                current += value;
                InGameItemLogger.Instance.GetVirtualCoin(key, value);
                OnChanged?.Invoke();
            }

            /// <summary>
            /// SEを消費する
            /// </summary>
            /// <param name="value"></param>
            /// <returns>要求した値を消費できるならtrue</returns>
            internal bool SpendVirtualCoin(int value)
            {
                if (value < 0)
                {
                    return false;
                }
                if (value == 0) //特に必要ないならfalse
                {
                    return false;
                }
                // An insufficient balance leaves the coin unchanged and returns false.
                if (current < value)
                {
                    return false;
                }
                // Only Current is reduced; Accumulation keeps the lifetime total.
                current -= value;
                InGameItemLogger.Instance.ConsumeVirtualCoin(key, value);
                OnChanged?.Invoke();
                return true;
            }
        }

        [Obsolete("Use AllExtensionValues instead")]
        public List<string> ExtensionValueKeys
        {
            get { return data.Keys; }
        }

        /// <summary>
        /// The array order matches ExtensionValueKeys, index for index.
        /// </summary>
        [Obsolete("Use AllExtensionValues instead")]
        public int[] BestExtensionValue
        {
            get { return data.Values.Select(e => e.Best).ToArray(); }
        }

        [Obsolete("Use AllExtensionValues instead")]
        public int[] TotalExtensionValue
        {
            get { return data.Values.Select(e => e.Total).ToArray(); }
        }

        public Dictionary<string, ExtensionValue> AllExtensionValues
        {
            // Returns the live cache; entries added to it directly skip AddValue and are not
            // written into the saved lists.
            get { return data.KeyToValue; }
        }

        public void Init()
        {
            if (!IsInitialized)
            {
                IsInitialized = true;

                LoadData();

                // Normalized after loading, so lookups by score group see ascending values without
                // duplicates.
                scoreGroups = scoreGroups.Distinct().ToList();
                scoreGroups.Sort();

                // True only for a new record, so the install date is stamped once and then kept.
                if (data.FirstLoginDate == DateTime.MinValue)
                {
                    data.FirstLoginDate = DateTime.Now;
                    SaveData();
                }
            }
        }

        public int GetTotalGames()
        {
            return data.TotalGames;
        }

        public int GetCurrentGames()
        {
            return currentGames;
        }

        public int GetTotalLoginDays()
        {
            return data.TotalLoginDays;
        }

        public int GetContinuousLoginDays()
        {
            return data.ContinuousLoginDays;
        }

        public TimeSpan GetTimeSpanFromInstall()
        {
            // Measured in local time from the first date stamped by Init.
            return DateTime.Now - data.FirstLoginDate;
        }

        public int GetBestScore()
        {
            return data.BestScore;
        }

        public int GetTotalScore()
        {
            return data.TotalScore;
        }

        public int GetTotalContinues()
        {
            return data.TotalContinues;
        }

        /// <summary>
        /// 値の総計を返す
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public int GetTotalValue(string key)
        {
            return data.GetTotal(key);
        }

        /// <summary>
        /// このキーを取得したときに最大であったものを返す
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public int GetBestValue(string key)
        {
            return data.GetBest(key);
        }

        /// <summary>
        /// 指定したkeyが持つ仮想コインの情報を返す
        /// </summary>
        /// <param name="key"></param>
        /// <returns></returns>
        public VirtualCoin GetVirtualCoin(string key)
        {
            // Looks the coin up by key; an unknown key creates and registers a coin at zero, which
            // is saved on the next SaveData.
            var result = data.VirtualCoins.FirstOrDefault(c => c.Key == key);
            if (result == null)
            {
                result = new VirtualCoin(key);
                data.VirtualCoins.Add(result);
            }
            return result;
        }

        /// <summary>
        /// 指定した仮想コインを獲得する
        /// </summary>
        /// <param name="coin">目的の仮想コイン</param>
        /// <param name="value">獲得したい値</param>
        public void EarnVirtualCoin(VirtualCoin coin, int value)
        {
            coin.EarnVirtualCoin(value);
            // Saves even when the coin ignored a non-positive amount.
            SaveData();
        }

        /// <summary>
        /// 指定した仮想コインを消費する
        /// </summary>
        /// <param name="coin">目的の仮想コイン</param>
        /// <param name="value">消費したい値</param>
        /// <returns>要求した値を消費できるならtrue</returns>
        public bool SpendVirtualCoin(VirtualCoin coin, int value)
        {
            var result = coin.SpendVirtualCoin(value);
            // Saves only after a successful spend; a refused spend writes nothing.
            if (result)
            {
                Instance.SaveData();
            }
            return result;
        }

        public bool Login()
        {
            var isFirstTime = false;

            var now = DateTime.Now;
            // Compares calendar dates only. Last login at 23:50 and now at 00:10 the next day
            // gives 1, which extends the streak; a second login on the same date gives 0 and
            // counts nothing. On the first ever login, the MinValue date gives a large gap, so
            // both counters become 1.
            var diff = (now.Date - data.LastLoginDate.Date).Days;
            if (diff > 0)
            {
                isFirstTime = true;
                data.TotalLoginDays++;
                if (diff == 1)
                {
                    data.ContinuousLoginDays++;
                }
                else if (diff > 1)
                {
                    // A gap of more than one day restarts the streak at 1, counting today.
                    data.ContinuousLoginDays = 1;
                }
            }
            // Stamped and saved even when the gap is 0 or negative, and in those cases the
            // counters are left unchanged.
            data.LastLoginDate = now;
            SaveData();

            AchievementManager.Instance.CheckLoginAchievements();

            // True only for the first login on a new calendar date.
            return isFirstTime;
        }

        /// <summary>
        /// プレイ回数を1回カウントアップする
        /// </summary>
        public int IncrementGamePlayCount(int delta = 1)
        {
            // A negative delta throws, and zero returns the current total without saving or
            // rechecking achievements.
            if (delta < 0)
            {
                throw new System.Exception("Must greater than 0");
            }
            if (delta == 0)
            {
                return data.TotalGames;
            }
            currentGames += delta;
            data.TotalGames += delta;
            SaveData();

            AchievementManager.Instance.CheckGameAchievements();
            return data.TotalGames;
        }

        /// <summary>
        /// コンティニュー回数を1回カウントアップする
        /// </summary>
        public void IncrementContinueCount(int delta = 1)
        {
            if (delta < 0)
            {
                throw new System.Exception("Must greater than 0");
            }
            if (delta == 0)
            {
                return;
            }
            data.TotalContinues += delta;
            SaveData();

            AchievementManager.Instance.CheckGameAchievements();
        }

        /// <summary>
        /// ゲームのスコアを保存します
        /// </summary>
        /// <param name="score"></param>
        /// <param name="continueCount"></param>
        [Obsolete("Use ScoreManager instead")]
        public bool RegisterScore(int score, int continueCount)
        {
            var isNewRecord = false;

            // Counts one game for both the session and the saved total, regardless of the score.
            currentGames++;

            data.TotalGames++;
            // Strict comparison, so tying the best score does not count as a new record.
            if (data.BestScore < score)
            {
                isNewRecord = true;
                data.BestScore = score;
            }
            data.TotalScore += score;
            // Only positive continue counts are added to the total.
            if (continueCount >= 1)
            {
                data.TotalContinues += continueCount;
            }
            else
            {
                continueCount = 0;
            }
            SaveData();

            //この回のスコアがどの範囲にいるか
            var group = scoreGroups.GetGroupName(score);

            AchievementManager.Instance.CheckGameAchievements();
            return isNewRecord;
        }

        /// <summary>
        /// 外部拡張用の値を登録する
        /// </summary>
        /// <param name="key"></param>
        /// <param name="param"></param>
        /// <param name="bestIs"></param>
        /// <returns>記録更新の有無</returns>
        [Obsolete("Use the appropriate Manager or the class in HC.Storages instead")]
        public bool RegisterParameter(string key, int param, BestIs bestIs = BestIs.Highest)
        {
            var isNewBest = false;
            // The first registration of a key stores the value as both Best and Total and reports
            // a new best whatever bestIs is.
            if (!data.HasKey(key))
            {
                data.AddValue(key, new ExtensionValue() { Best = param, Total = param });
                isNewBest = true;
            }
            else
            {
                isNewBest = data[key].RegisterNewParam(param, bestIs);
            }
            SaveData();

            AchievementManager.Instance.CheckGameAchievements();
            return isNewBest;
        }

        private void LoadData()
        {
            // A null result is replaced by a fresh record, whose dates are MinValue until Init
            // stamps them.
            data = IOUtility.PlayerPrefs.LoadEncryptedObject<UserData>(UserDataKey);
            if (data == null)
            {
                data = new UserData();
            }
        }

        public void SaveData()
        {
            IOUtility.PlayerPrefs.SaveEncryptedObject(UserDataKey, data);
        }

        [ContextMenu("Reset UserData")]
        public void ResetData()
        {
            // Only the stored record and the in-memory data are reset; the session count in
            // currentGames is kept.
            IOUtility.PlayerPrefs.DeleteEncryptedKey(UserDataKey);
            data = new UserData();
        }
    }
}
