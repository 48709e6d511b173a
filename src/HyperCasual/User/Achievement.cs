/*
 * A configurable achievement asset whose goal is a threshold on one player statistic, chosen by
 * the type enum. Completion compares a supplied statistic against the stored goal value with the
 * configured comparison operation through Calculator. Its key joins the type name, the short
 * comparison text, the goal and, for extension types, the parameter name, and it is cached in the
 * inherited key field until a refresh is asked for. Progress and ratio text read live statistics
 * from the UserDataManager singleton, and the description is built from the same type and goal.
 */
using UnityEngine;
namespace HyperCasual.User
{
    public class Achievement : AchievementBase
    {
        /// <summary>
        /// Values are explicit, so reordering members keeps them, but keys use the member name via
        /// ToString. Renaming a member changes every key built from it, and AchievementManager then
        /// no longer matches the saved unlocked keys.
        /// </summary>
        public enum AchievementType
        {
            TotalGames = 2,

            TotalLoginDays = 12,
            ContinuousLoginDays = 13,

            BestScore = 21,
            TotalScore = 22,

            TotalContinueTimes = 32,

            BestExtensionParam = 101,
            TotalExtensionParam = 102,
        }

        [SerializeField]
        private AchievementType type;
        [SerializeField]
        private bool isUsedSpecialDescription;
        [SerializeField]
        private Calculator.CompareOperation compare = Calculator.CompareOperation.GreaterThanOrEqualTo;

        public AchievementType Type => type;
        public Calculator.CompareOperation Compare => compare;

        public override string GetKey(bool refresh = false)
        {
            // The cached key is reused unless a refresh is requested or nothing is cached yet.
            if (refresh || string.IsNullOrEmpty(key))
            {
                switch (type)
                {
                    case AchievementType.TotalExtensionParam:
                    case AchievementType.BestExtensionParam:
                        // Extension types add paramName, so achievements with the same type,
                        // comparison and goal but different parameters still get distinct keys.
                        key = $"{type.ToString()}_{paramName}_{Calculator.ToShortString(compare)}_{value}";
                        break;

                    default:
                        // Example: BestScore with goal 100 yields "BestScore_", then the short
                        // comparison text, then "_100".
                        key = $"{type.ToString()}_{Calculator.ToShortString(compare)}_{value}";
                        break;
                }
            }

            return key;
        }

        /// <summary>
        /// Equality uses type, comparison, goal value and parameter name, as the key does, and it
        /// requires the exact same runtime type.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj == null || GetType() != obj.GetType())
            {
                return false;
            }

            var other = (Achievement)obj;

            return this.Type == other.Type
                && this.Compare == other.Compare
                && this.Value == other.Value
                && this.paramName == other.paramName;
        }
        public override int GetHashCode()
        {
            // XOR of the same fields that Equals compares, so equal instances always hash alike.
            return Type.GetHashCode() ^ Compare.GetHashCode() ^ Value.GetHashCode() ^ (paramName?.GetHashCode() ?? 0);
        }

        /// <summary>
        /// For extension types the passed key must equal paramName, so a value reported for another
        /// parameter never completes this one. Other types ignore the key, and the manager passes
        /// an empty string for them.
        /// </summary>
        public override bool IsCompleted(int value, string key)
        {
            switch (type)
            {
                case AchievementType.BestExtensionParam:
                case AchievementType.TotalExtensionParam:
                    return key == paramName && Calculator.Calculate(value, Compare, Value);

                default:
                    return Calculator.Calculate(value, Compare, Value);
            }
        }

        public override string GetDescription()
        {
            // When the flag is set, the serialized unlock text replaces the generated per-type
            // sentence.
            if (isUsedSpecialDescription)
            {
                return howToUnlockText;
            }

            switch (Type)
            {
                case AchievementType.TotalGames:
                    return $"Play {Value} times";
                case AchievementType.BestScore:
                    return $"Score {Value} points in a game";
                case AchievementType.TotalScore:
                    return $"Score {Value} points in total";
                case AchievementType.ContinuousLoginDays:
                    return $"Play {Value} consecutive days";
                case AchievementType.TotalLoginDays:
                    return $"Play {Value} days in total";
                case AchievementType.TotalContinueTimes:
                    return $"Continue {Value} times in total";
                case AchievementType.TotalExtensionParam:
                    return $"Complete {Value} {paramName} in total";
                case AchievementType.BestExtensionParam:
                    return $"Complete {Value} {paramName} in a game";
                // Unrecognised types get no description.
                default:
                    return string.Empty;
            }
        }

        public override string GetRatioText()
        {
            // Uses the live statistic even after unlocking, so the text can pass the goal, for
            // example "150/100".
            int currentValue = GetCurrentValue(type);
            int goalValue = Value;
            return $"{currentValue}/{goalValue}";
        }

        public override float GetRatio()
        {
            // Unlocked achievements always report full progress, even if the underlying statistic
            // is later lower.
            if (IsUnlocked)
            {
                return 1f;
            }
            int currentValue = GetCurrentValue(type);
            int goalValue = Value;
            // Not clamped: current 30 with goal 120 gives 0.25, and current 150 with goal 100
            // gives 1.5.
            return (float)currentValue / goalValue;
        }

        /// <summary>
        /// The parameter shadows the field of the same name. Each type maps to one UserDataManager
        /// getter, extension types look up by paramName, and unknown types return -1.
        /// </summary>
        public int GetCurrentValue(AchievementType type)
        {
            switch (type)
            {
                case AchievementType.TotalGames:
                    return SettingsObject<UserDataManager>.Instance.GetTotalGames();
                case AchievementType.TotalLoginDays:
                    return SettingsObject<UserDataManager>.Instance.GetTotalLoginDays();
                case AchievementType.ContinuousLoginDays:
                    return SettingsObject<UserDataManager>.Instance.GetContinuousLoginDays();
                case AchievementType.BestScore:
                    return SettingsObject<UserDataManager>.Instance.GetBestScore();
                case AchievementType.TotalScore:
                    return SettingsObject<UserDataManager>.Instance.GetTotalScore();
                case AchievementType.TotalContinueTimes:
                    return SettingsObject<UserDataManager>.Instance.GetTotalContinues();
                case AchievementType.TotalExtensionParam:
                    return SettingsObject<UserDataManager>.Instance.GetTotalValue(paramName);
                case AchievementType.BestExtensionParam:
                    return SettingsObject<UserDataManager>.Instance.GetBestValue(paramName);
                default:
                    return -1;
            }
        }
    }
}
