/*
 * Holds one achievement whose unlock is decided by a condition the caller supplies. TryAchieving
 * asks canUnlockFirst, which requires the achievement not yet achieved and the condition true.
 * Achieve then sets the flag and raises OnAchieved, so listeners such as a manager can store it.
 * The ratio and ratio-text providers are plugged in through the Register methods, and each returns
 * the same instance so calls can be chained. SetConstData rewrites the key, group, description and
 * condition, which lets an instance loaded from storage be rebound to data defined in code.
 */
using System;
using UnityEngine;

namespace HyperCasual.User.AchievementSystem
{
    [Serializable]
    public class Achievement
    {
        /// <summary>
        /// Unlike the delegate fields and auto-properties, this flag is marked for Unity
        /// serialization, so it is the achievement state that gets stored.
        /// </summary>
        [SerializeField]
        protected bool isAchieved;

        /// <summary>
        /// NonSerialized on the backing field keeps subscribers out of the serialized data.
        /// </summary>
        [field: NonSerialized]
        public event Action<Achievement> OnAchieved;

        /// <summary>
        /// 達成条件の判定を行う関数
        /// </summary>
        protected Func<bool> AchievingCondition = () => true;

        /// <summary>
        /// 達成度を表す文字列を生成する関数
        /// </summary>
        protected Func<string> makeRatioText;

        /// <summary>
        /// 達成度を表す0～1の値を生成する関数
        /// </summary>
        protected Func<float> makeRatio;

        public Achievement(string key, string group, string description, Func<bool> achievingCondition)
        {
            SetConstData(key, group, description, achievingCondition);
        }

        public string Key { get; protected set; }

        public string Description { get; protected set; }

        public bool IsAchieved { get { return isAchieved; } }

        /// <summary>
        /// makeRatioText must be registered through RegisterRatioTextFunc before this is read,
        /// otherwise invoking the null delegate throws; the same holds for Ratio and makeRatio.
        /// </summary>
        public string RatioText { get { return makeRatioText(); } }

        public float Ratio { get { return makeRatio(); } }

        public string GroupName { get; private set; }

        /// <summary>
        /// Virtual so subclasses can add further gates, as OrderedAchievement does with its lock.
        /// </summary>
        protected virtual bool canUnlockFirst
        {
            get
            {
                return !isAchieved && AchievingCondition();
            }
        }

        public Achievement AddListenerOnAchieved(Action<Achievement> action)
        {
            OnAchieved += action;
            return this;
        }

        public Achievement RegisterRatioTextFunc(Func<string> func)
        {
            makeRatioText = func;
            return this;
        }

        public Achievement RegisterRatioFunc(Func<float> func)
        {
            makeRatio = func;
            return this;
        }

        /// <summary>
        /// Returns true only on the call that flips the state; later calls return false because
        /// isAchieved is then set.
        /// </summary>
        public bool TryAchieving()
        {
            if (canUnlockFirst)
            {
                Achieve();
                return true;
            }
            return false;
        }

        public void SetConstData(string key, string group, string description, Func<bool> achievingCondition)
        {
            Key = key;
            Description = description;
            AchievingCondition = achievingCondition;
            GroupName = group;
        }

        protected void Achieve()
        {
            // The flag is set before listeners run, so a listener reading IsAchieved sees true and
            // a re-entrant TryAchieving returns false.
            isAchieved = true;
            OnAchieved?.Invoke(this);
        }
    }
}
