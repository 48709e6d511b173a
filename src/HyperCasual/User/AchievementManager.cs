/*
 * A singleton settings asset that owns the list of achievement assets and the persisted list of
 * unlocked keys. Init loads the saved keys once, relocks every asset, unlocks those whose key
 * matches, and then checks all statistics. The check methods read current statistics from
 * UserDataManager, collect still-locked Achievement entries whose condition holds, record their
 * keys, unlock them, raise OnAchievementUnlocked and save. Coin-priced entries go through the
 * purchase path instead, which spends coins before unlocking and saving. Saved data uses
 * IOUtility's encrypted PlayerPrefs helpers under one fixed key.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Serialization;
namespace HyperCasual.User
{
    public class AchievementManager : SettingsObject<AchievementManager>, IInitializable
    {
        /// <summary>
        /// Receives the batch unlocked by a single check, which can be an empty list.
        /// </summary>
        public delegate void AchievementEventHandler(List<Achievement> unlocked);

        public event AchievementEventHandler OnAchievementUnlocked;

        // Data
        [System.NonSerialized]
        private AchievementData data;
        private const string AchievementDataKey = "AchievementDataKey";

        [SerializeField]
        private List<AchievementBase> achievements = new List<AchievementBase>();

        [System.Serializable]
        private class AchievementData
        {
            // key is GetKey
            public List<string> UnlockedAchievementKeys = new List<string>();
        }

        public void Init()
        {
            // The guard makes repeated Init calls do nothing instead of reloading and rechecking.
            if (!IsInitialized)
            {
                IsInitialized = true;
                LoadData();
                // Loading comes first so that already unlocked achievements are skipped by the
                // IsUnlocked filter and are not reported again.
                CheckAllAchievements();
            }
        }

        public void CheckAllAchievements()
        {
            CheckLoginAchievements();
            CheckGameAchievements();
        }

        public void CheckLoginAchievements()
        {
            var userData = SettingsObject<UserDataManager>.Instance;

            var unlockedAchievements = new List<Achievement>();

            unlockedAchievements.AddRange(FindCompletedAchievements(Achievement.AchievementType.TotalLoginDays, userData.GetTotalLoginDays()));
            unlockedAchievements.AddRange(FindCompletedAchievements(Achievement.AchievementType.ContinuousLoginDays, userData.GetContinuousLoginDays()));

            UnlockAchievement(unlockedAchievements);
        }

        public void CheckGameAchievements()
        {
            var userData = SettingsObject<UserDataManager>.Instance;

            var unlockedAchievements = new List<Achievement>();

            unlockedAchievements.AddRange(FindCompletedAchievements(Achievement.AchievementType.TotalGames, userData.GetTotalGames()));
            unlockedAchievements.AddRange(FindCompletedAchievements(Achievement.AchievementType.BestScore, userData.GetBestScore()));
            unlockedAchievements.AddRange(FindCompletedAchievements(Achievement.AchievementType.TotalScore, userData.GetTotalScore()));
            unlockedAchievements.AddRange(FindCompletedAchievements(Achievement.AchievementType.TotalContinueTimes, userData.GetTotalContinues()));

            // Each extension entry is checked with its own key, so extension achievements only
            // match the parameter named in their paramName.
            foreach (var e in SettingsObject<UserDataManager>.Instance.AllExtensionValues)
            {
                string key = e.Key;
                var ev = e.Value;

                unlockedAchievements.AddRange(FindCompletedAchievements(Achievement.AchievementType.TotalExtensionParam, ev.Total, key));
                unlockedAchievements.AddRange(FindCompletedAchievements(Achievement.AchievementType.BestExtensionParam, ev.Best, key));
            }

            UnlockAchievement(unlockedAchievements);
        }


        // Generic Function
        private List<Achievement> FindCompletedAchievements(Achievement.AchievementType type, int value, string key = "")
        {
            // OfType keeps only Achievement assets, so wrappers and coin-priced entries are never
            // unlocked here. The IsUnlocked filter keeps an achievement from being unlocked twice
            // across checks.
            return achievements.OfType<Achievement>()
                .Where(a => a != null && !a.IsUnlocked && a.Type == type && a.IsCompleted(value, key))
                .ToList();
        }

        private void UnlockAchievement(List<Achievement> completed)
        {
            // Keys are taken with the cached GetKey before the assets are marked unlocked.
            data.UnlockedAchievementKeys.AddRange(completed.Select(a => a.GetKey()));

            foreach (var unlocked in completed)
            {
                unlocked.Unlock();
                unlocked.GetKey(true);
            }

            // The event fires and the data is saved on every call, even when nothing was
            // completed.
            if (OnAchievementUnlocked != null)
            {
                OnAchievementUnlocked(completed);
            }

            SaveData();
        }

        public bool TryPurchaseAchievement(string itemName)
        {
            // Picks the first still-locked entry with that item name. If there is none, target is
            // null and the overload returns false.
            var target = achievements.OfType<PayCoinAchievement>().Where(a => !a.IsUnlocked && a.ItemName == itemName).FirstOrDefault();
            return TryPurchaseAchievement(target);
        }

        public bool TryPurchaseAchievement(PayCoinAchievement item)
        {
            if (item == null)
            {
                return false;
            }

            // The item's paramName chooses which coin pays. An unknown coin fails without spending
            // anything.
            var targetCoin = SettingsObject<UserDataManager>.Instance.GetVirtualCoin(item.ParamName);
            if (targetCoin == null)
            {
                return false;
            }

            // UserDataManager decides whether the balance covers the price. The unlock, the key
            // record and the save happen only when spending succeeds.
            if (SettingsObject<UserDataManager>.Instance.SpendVirtualCoin(targetCoin, item.Value))
            {
                item.Unlock();
                string key = item.GetKey(refresh: true);
                this.data.UnlockedAchievementKeys.Add(key);
                SaveData();
                return true;
            }
            else
            {
                return false;
            }

        }

        /// <summary>
        /// Answers from the saved key list, not from the asset flag. A null achievement counts as
        /// unlocked.
        /// </summary>
        public bool IsUnlocked(AchievementBase achievement)
        {
            if (achievement == null)
            {
                return true;
            }

            return data.UnlockedAchievementKeys.Contains(achievement.GetKey());
        }


        // Data Management
        private void LoadData()
        {
            // Every asset is relocked first, so only the saved keys decide unlock state, whatever
            // flag the serialized asset carried.
            foreach (var a in achievements)
            {
                if (a != null)
                {
                    a.Lock();
                }
            }

            data = IOUtility.PlayerPrefs.LoadEncryptedObject<AchievementData>(AchievementDataKey);
            if (data == null)
            {
                // No saved data, or unreadable saved data, starts an empty list.
                data = new AchievementData();
            }
            else
            {
                foreach (var unlocked in data.UnlockedAchievementKeys)
                {
                    // Matching is by GetKey, so changing an asset's type, comparison, goal or
                    // parameter changes its key and leaves its saved entry unmatched. Unmatched
                    // keys stay in the list.
                    AchievementBase achievement = achievements.Where(a => a != null && a.GetKey() == unlocked).SingleOrDefault();
                    if (achievement != null)
                    {
                        achievement.Unlock();
                    }
                }
            }
        }

        private void SaveData()
        {
            IOUtility.PlayerPrefs.SaveEncryptedObject(AchievementDataKey, data);
        }

        /// <summary>
        /// Can be run from the asset's context menu in the editor. It removes the saved entry and
        /// relocks all assets.
        /// </summary>
        [ContextMenu("Reset AchievementData")]
        public void ResetData()
        {
            IOUtility.PlayerPrefs.DeleteEncryptedKey(AchievementDataKey);
            data = new AchievementData();

            foreach (var a in achievements)
            {
                if (a != null)
                {
                    a.Lock();
                }
            }
        }

        /// <summary>
        /// Explicit interface member that exposes the inherited IsInitialized flag.
        /// </summary>
        bool IInitializable.IsInitialized => IsInitialized;
    }
}
