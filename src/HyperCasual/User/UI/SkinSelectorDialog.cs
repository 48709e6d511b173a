/*
 * Popup showing a skin's thumbnail and achievement text, plus a progress gauge when the skin has
 * an achievement; SkinSelector opens it for locked skins and long presses, and hides it in Init.
 */
using UnityEngine;
using UnityEngine.UI;
using HyperCasual.UI;

namespace HyperCasual.User.UI
{
    public class SkinSelectorDialog : MonoBehaviour
    {
        [SerializeField] Image thumbnail;
        [SerializeField] Text label;
        [SerializeField] Gauge gauge;

        public void Show(Skin skin)
        {
            gameObject.SetActive(true);
            thumbnail.sprite = skin.Thumbnail;
            label.text = skin.GetAchievementText();
            // Skins without an achievement hide the gauge instead of showing the progress left
            // from the previous skin.
            if (skin.Achievement != null)
            {
                gauge.gameObject.SetActive(true);
                gauge.SetRatio(skin.Achievement.GetRatio());
                gauge.SetLabel(skin.Achievement.GetRatioText());
            }
            else
            {
                gauge.gameObject.SetActive(false);
            }
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }
    }
}
