/*
 * Builds ordered achievements. Group names get an "Ordered" prefix, so their store keys differ
 * from those of plain achievements. Each achievement is chained to whatever was last in the list
 * before it is appended, so creation order defines unlock order.
 */
using System.Linq;

namespace HyperCasual.User.AchievementSystem
{
    public class OrderedAchievementManager : AchievementManager
    {
        public override Achievement MakeNewAchievement(string key, string description, System.Func<bool> achievingCondition, string groupName = "Default")
        {
            var name = "Ordered" + groupName;
            var oldAchievement = GetAchievement<OrderedAchievement>(key, name);
            if (oldAchievement != null)
            {
                oldAchievement.SetConstData(key, name, description, achievingCondition);
            }
            var newAchievement = oldAchievement != null ? oldAchievement : new OrderedAchievement(key, name, description, achievingCondition);
            // Must run before Add, since afterwards LastOrDefault would return the achievement
            // itself.
            newAchievement.RegisterToLast(Achievements.LastOrDefault());
            Achievements.Add(newAchievement);
            newAchievement.OnAchieved += SaveAchievement;
            return newAchievement;
        }
    }
}
