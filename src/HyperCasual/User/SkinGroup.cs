/*
 * Collects the skins of one part and summarizes them: whether any is new, and how many are
 * available, as text and as a fraction. An empty group returns empty text and a ratio of 0 instead
 * of dividing by zero.
 */
using System.Collections.Generic;
using System.Linq;
namespace HyperCasual.User
{
    [System.Serializable]
    public class SkinGroup
    {
        public string Part;
        public List<Skin> Skins = new List<Skin>();

        public bool ContainsNew()
        {
            return Skins.Any(skin => skin.IsNew());
        }

        public string GetAvailableRatioText()
        {
            int total = Skins.Count;
            if (total == 0)
            {
                return string.Empty;
            }
            // Default skins count as available. For example, 3 available out of 4 gives "3/4", and
            // GetAvailableRatio gives 0.75.
            int achieved = Skins.Count(s => s.IsAvailable());
            return $"{achieved}/{total}";
        }
        public float GetAvailableRatio()
        {
            int total = Skins.Count;
            if (total == 0)
            {
                return 0;
            }
            int achieved = Skins.Count(s => s.IsAvailable());
            return (float)achieved / total;
        }
    }
}
