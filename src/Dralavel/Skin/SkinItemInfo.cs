/*
 * Per-cell price or progress display. Coin mode shows the price and icon, achievement mode shows
 * only the gauge, and HideAll clears all three once the item is unlocked.
 */
using UnityEngine;

namespace Dralavel.Skin
{
    public class SkinItemInfo : MonoBehaviour
    {
        [SerializeField]
        private ImageParts icon;
        [SerializeField]
        private TextParts priceText;
        [SerializeField]
        private GaugeParts gauge;

        public void ShowCoin(int price)
        {
            priceText.Show(price.ToString());
            icon.Show();
            gauge.Hide();
        }

        public void ShowAchievement(float rate)
        {
            gauge.Show();
            // The gauge shows the remaining part, so a ratio of 0.3 fills 0.7.
            gauge.UpdateFillAmount(1 - rate);
            priceText.Hide();
            icon.Hide();
        }

        public void HideAll()
        {
            icon.Hide();
            priceText.Hide();
            gauge.Hide();
        }
    }
}
