/*
 * Fills a purchase dialog from a SkinItem and then shows it. Coin items get a fixed prompt, the
 * price and the coin section. Achievement items get the achievement's description, the achievement
 * section and a progress gauge. The purchase button forwards to ShopManager.OnTapPurchase, which
 * acts on the item that ShopManager.ShowDialog stored before it called Show.
 */
using UnityEngine;

namespace Dralavel.Skin
{
    public class PurchaseDialog : Dialog
    {
        [SerializeField]
        private ImageParts thumbnail;
        [SerializeField]
        private TextParts priceText;
        [SerializeField]
        private GaugeParts gauge;
        [SerializeField]
        private RectTransform coinType;
        [SerializeField]
        private RectTransform achievementType;

        private void UpdatePrice(int price)
        {
            priceText.UpdateText(price.ToString());
        }

        private void UpdateThumbnail(Sprite sprite)
        {
            thumbnail.ChangeImage(sprite);
        }

        public void Show(SkinItem item)
        {
            UpdateThumbnail(item.Thumbnail.MySprite);
            // SkinItem.MySkinItemType comes from SkinInfo.MyItemType, which yields only Coin or
            // Achievement, so exactly one of the two branches runs and sets which section is
            // visible.
            if(item.MySkinItemType == SkinItemType.Coin)
            {
                messageText.UpdateText("Do you want to\nbuy new skin?");
                UpdatePrice(item.Price);
                coinType.gameObject.SetActive(true);
                achievementType.gameObject.SetActive(false);
                gauge.Hide();
            }

            if (item.MySkinItemType == SkinItemType.Achievement)
            {
                messageText.UpdateText(AlignMessage(item.MyAchievement.GetDescription()));

                coinType.gameObject.SetActive(false);
                achievementType.gameObject.SetActive(true);
                gauge.Show();
                gauge.UpdateFillAmount(item.MyAchievement.GetRatio());
                gauge.UpdateProgressText(item.MyAchievement.GetRatioText());
            }
            // The base Show runs only after the text, price and gauge are filled in.
            Show();
        }

        public void OnTapPurchaseButton()
        {
            ShopManager.Instance.OnTapPurchase();
        }

    }
}
