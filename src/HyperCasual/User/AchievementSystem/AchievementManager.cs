using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace HyperCasual.User.AchievementSystem
{
    public class AchievementManager
    {
        protected List<Achievement> Achievements = new List<Achievement>();
        private const string defaultKvsKey = "__Default";

        public virtual Achievement MakeNewAchievement(string key, string description, System.Func<bool> achievingCondition, string groupName = "Default")
        {
            var oldAchievement = GetAchievement<Achievement>(key, groupName);
            if (oldAchievement != null)
            {
                oldAchievement.SetConstData(key, groupName, description, achievingCondition);
            }
            var newAchievement = oldAchievement != null ? oldAchievement : new Achievement(key, groupName, description, achievingCondition);
            Achievements.Add(newAchievement);
            newAchievement.OnAchieved += SaveAchievement;
            return newAchievement;
        }

        public bool IsAchievedAllExceptFor(Achievement achievement)
        {
            return Achievements.Where(a => a != achievement).All(a => a.IsAchieved);
        }

        public void CheckAllAchievement()
        {
        }

        public static void ResetAllAchievement(string key = defaultKvsKey)
        {
        }

        public void Reset()
        {
        }

        protected void SaveAchievement(Achievement achievement)
        {
        }

        protected T GetAchievement<T>(string key, string groupName)
        {
            return default(T);
        }
    }
}
