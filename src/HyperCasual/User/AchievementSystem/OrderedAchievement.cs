/*
 * Makes an achievement that stays locked until the one before it is achieved, which chains unlocks
 * into a sequence. RegisterToLast unlocks it at once when there is no predecessor or the
 * predecessor is already achieved; otherwise it subscribes to the predecessor's OnAchieved.
 * canUnlockFirst adds the lock to the base check.
 */
using System;
using UnityEngine;

namespace HyperCasual.User.AchievementSystem
{
    [Serializable]
    public class OrderedAchievement : Achievement
    {
        /// <summary>
        /// Serialized alongside isAchieved, so a stored instance keeps its lock state.
        /// </summary>
        [SerializeField]
        protected bool isLocked;

        public OrderedAchievement(string key, string group, string description, System.Func<bool> achievingCondition)
            : base(key, group, description, achievingCondition)
        {
            // 必ずロック状態からスタート
            isLocked = true;
        }

        public bool IsLocked { get { return isLocked; } }

        protected override bool canUnlockFirst
        {
            get
            {
                return !isLocked && base.canUnlockFirst;
            }
        }

        /// <summary>
        /// Unlocking only opens the gate; the achievement itself is achieved on a later
        /// TryAchieving whose condition holds.
        /// </summary>
        public void RegisterToLast(Achievement last)
        {
            if (last == null || last.IsAchieved)
            {
                Unlock();
                return;
            }
            //直前のアチーブメントが解除された場合に、
            //ロックを外す関数を登録する
            last.OnAchieved += a =>
            {
                Unlock();
            };
        }

        protected void Unlock()
        {
            isLocked = false;
        }
    }
}
