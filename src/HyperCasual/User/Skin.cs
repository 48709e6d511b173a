/*
 * A selectable cosmetic entry that pairs an object and a thumbnail with an optional unlocking
 * achievement. No achievement marks a default skin, which is always available. Otherwise
 * availability follows the achievement's IsUnlocked, and IsNew flags available skins not yet used.
 * SetFullName must run before FullName, Name or Part are read, because they stay null until then.
 */
using UnityEngine;
namespace HyperCasual.User
{
    [System.Serializable]
    public class Skin
    {
        public AchievementBase Achievement;
        public Object Obj;
        public Sprite Thumbnail;

        public string FullName { get; private set; }
        public string Name { get; private set; }
        public string Part { get; private set; }

        public bool IsSelected { get; set; }
        public bool IsUsed { get; set; }


        public void SetFullName(string part)
        {
            Part = part;
            // An empty object slot is named "NULL". Part "Hat" with an object named "Cap" gives
            // "Hat/Cap".
            Name = Obj == null ? "NULL" : Obj.name;

            FullName = $"{Part}/{Name}";
        }

        public static string GetPart(string name)
        {
            // Returns the text before the first slash, which is the part of a FullName. A name
            // without a slash is returned whole.
            return name.Split('/')[0];
        }

        public string GetAchievementText()
        {
            if (Achievement == null)
            {
                return string.Empty;
            }

            return $"{Achievement.GetDescription()}";
        }

        public bool IsDefault()
        {
            return Achievement == null;
        }

        public bool IsAvailable()
        {
            if (IsDefault())
            {
                return true;
            }
            return Achievement.IsUnlocked;
        }

        public bool IsNew()
        {
            // Locked skins are never new; available ones are new until marked used.
            if (!IsAvailable())
            {
                return false;
            }
            return !IsUsed;
        }
    }
}
