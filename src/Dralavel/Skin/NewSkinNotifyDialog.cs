/*
 * Shows the dialog that announces a newly unlocked skin. Show reads the item from ShopManager,
 * fills in the description and thumbnail, then plays a two-step scale animation on the window. The
 * use button hands the stored item to ShopManager before closing. Both buttons close through
 * HideEvent, which hides the panel and deactivates the description.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Dralavel.Skin
{
    public class NewSkinNotifyDialog : Dialog
    {
        [SerializeField] private ImageParts thumbnail;
        [SerializeField] private ImageParts window;
        [SerializeField] private TextParts disctiption;
        private SkinItem target;

        private void UpdateThumbnail(Sprite sprite)
        {
            thumbnail.ChangeImage(sprite);
        }

        public override void Show()
        {
            target = SingletonMonoBehaviour<ShopManager>.Instance.NewUnlockedAchievementItem;
            // The description is filled and shown only when the item has an achievement. HideEvent
            // deactivates it again, so a later item without one shows no leftover text.
            if (target.HasAchievement)
            {
                disctiption.UpdateText(target.MyAchievement.GetDescription());
                disctiption.Activate();
            }

            UpdateThumbnail(target.Thumbnail.MySprite);
            base.Show();

            // The first call holds the scale at one for 0.3 s. Its onFinish then grows the window
            // from 1 to 1.1 over 0.2 s.
            window.ChangeScale(Vector3.one, Vector3.one, 0.3f, () =>
            {
                window.ChangeScale(Vector3.one, Vector3.one * 1.1f, 0.2f);
            });
        }

        public void OnTapUseButton()
        {
            // target is the item captured in Show, so the item selected is the one that was
            // displayed.
            SingletonMonoBehaviour<ShopManager>.Instance.OnSelectItem(target);
            HideEvent();
        }

        public void OnTapCancelButton()
        {
            HideEvent();
        }

        private void HideEvent()
        {
            SingletonMonoBehaviour<PanelSwitcher>.Instance.HideEvent(PanelType.NewSkinNotify);
            disctiption.Deactivate();
        }
    }
}
