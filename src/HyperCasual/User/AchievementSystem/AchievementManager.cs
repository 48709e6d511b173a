/*
 * Keeps an in-memory list of achievements and writes each one to the "__Default" key-value store
 * under a "group/key" entry once it is achieved. MakeNewAchievement first looks for a stored
 * instance with the same key and group and rebinds its description and condition. If there is
 * none, it builds a new one; either way the achievement is listed and hooked to SaveAchievement.
 * CheckAllAchievement polls every listed achievement. Reset removes their stored entries before
 * emptying the list.
 */
using System.Collections.Generic;
using System.Linq;
using HyperCasual.Storages;
using UnityEngine;

namespace HyperCasual.User.AchievementSystem
{
    public class AchievementManager
    {
        protected List<Achievement> Achievements = new List<Achievement>();
        private const string defaultKvsKey = "__Default";

        public virtual Achievement MakeNewAchievement(string key, string description, System.Func<bool> achievingCondition, string groupName = "Default")
        {
            // A previously saved copy keeps its achieved flag, so after a restart it is not
            // achieved again and does not re-fire.
            var oldAchievement = GetAchievement<Achievement>(key, groupName);
            if (oldAchievement != null)
            {
                oldAchievement.SetConstData(key, groupName, description, achievingCondition);
            }
            var newAchievement = oldAchievement != null ? oldAchievement : new Achievement(key, groupName, description, achievingCondition);
            Achievements.Add(newAchievement);
            // Saving happens only on achievement, so unachieved entries are never written to the
            // store.
            newAchievement.OnAchieved += SaveAchievement;
            return newAchievement;
        }

        public bool IsAchievedAllExceptFor(Achievement achievement)
        {
            // The given achievement is excluded; if the list holds nothing else, All over the
            // empty sequence returns true.
            return Achievements.Where(a => a != achievement).All(a => a.IsAchieved);
        }

        public void CheckAllAchievement()
        {
            foreach (var achievement in Achievements)
            {
                achievement.TryAchieving();
            }
        }

        /// <summary>
        /// Static and independent of the list: it clears every entry in the named store, not only
        /// those this manager created.
        /// </summary>
        public static void ResetAllAchievement(string key = defaultKvsKey)
        {
            KeyValueStore.Get(key).RemoveAll();
        }

        public void Reset()
        {
            var kvs = KeyValueStore.Get(defaultKvsKey);
            // All the removals run inside a single multi-key scope of the store.
            kvs.SetMultiKeysScope(() =>
            {
                foreach (var achievement in Achievements)
                {
                    kvs.Remove(MakeSaveKey(achievement.Key, achievement.GroupName));
                }
            });
            Achievements.Clear();
        }

        protected void SaveAchievement(Achievement achievement)
        {
            KeyValueStore.Get(defaultKvsKey).Set(MakeSaveKey(achievement.Key, achievement.GroupName), achievement);
        }

        protected T GetAchievement<T>(string key, string groupName)
        {
            return KeyValueStore.Get(defaultKvsKey).Get<T>(MakeSaveKey(key, groupName));
        }

        private static string MakeSaveKey(string key, string groupName)
        {
            // Example: key "Play10" in group "Default" is stored as "Default/Play10".
            return groupName + "/" + key;
        }
    }
}
