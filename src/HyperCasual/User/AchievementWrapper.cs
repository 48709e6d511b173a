/*
 * Adapts an AchievementSystem.Achievement to the AchievementBase interface by forwarding unlock
 * state, key, description and progress to the referenced NewAchievement. NewAchievement must be
 * assigned before any member is read.
 */
namespace HyperCasual.User
{
    
    public class AchievementWrapper : AchievementBase
    {
        public HyperCasual.User.AchievementSystem.Achievement NewAchievement;
        public override bool IsUnlocked => NewAchievement.IsAchieved;

        public override string GetKey(bool refresh = false)
        {
            return NewAchievement.Key;
        }

        public override string GetDescription()
        {
            return NewAchievement.Description;
        }

        public override float GetRatio()
        {
            return NewAchievement.Ratio;
        }

        public override string GetRatioText()
        {
            return NewAchievement.RatioText;
        }

        public override bool IsCompleted(int value, string key)
        {
            // Always false, so statistic checks never complete a wrapper.
            return false;
        }
    }
}
