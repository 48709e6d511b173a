/*
 * Shared base for achievement assets stored as ScriptableObjects. It holds the serialized goal
 * value, parameter name, unlock text and unlock flag, and declares the key, completion and
 * progress operations that subclasses implement. Lock and Unlock are internal, so only code in the
 * same assembly, such as AchievementManager, changes the flag.
 */
using UnityEngine;
namespace HyperCasual.User
{
    public abstract class AchievementBase : ScriptableObject
    {
        public string ParamName
        {
            get { return paramName; }
            internal set { paramName = value; }
        }

        public int Value
        {
            get { return value; }
        }

        public virtual bool IsUnlocked
        {
            get { return isUnlocked; }
        }

        /// <summary>
        /// Not serialized; subclasses use it to cache the result of GetKey.
        /// </summary>
        protected string key;


        [SerializeField]
        protected string paramName;
        [SerializeField]
        protected string howToUnlockText;
        [SerializeField]
        protected int value;
        [SerializeField]
        protected bool isUnlocked;

        public abstract string GetKey(bool refresh = false);

        public virtual string GetDescription()
        {
            // Falls back to a generic sentence when no unlock text is set: value 3 with paramName
            // "coins" gives "3 coins in a game".
            return !string.IsNullOrEmpty(howToUnlockText) ? howToUnlockText : $"{Value} {paramName} in a game";
        }

        public abstract bool IsCompleted(int value, string key);

        public abstract string GetRatioText();
        public abstract float GetRatio();

        internal void Lock()
        {
            isUnlocked = false;
        }

        internal void Unlock()
        {
            isUnlocked = true;
        }
    }
}
