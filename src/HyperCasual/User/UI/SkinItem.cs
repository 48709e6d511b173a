/*
 * UI cell for one skin. Refresh sets the thumbnail, tints it by availability and toggles the
 * selected and new marks. Clicks and long presses forward the skin to the SkinSelector singleton.
 * SetSkin must run before any of these, since they all read the stored skin.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace HyperCasual.User.UI
{
    public class SkinItem : MonoBehaviour
    {
        [SerializeField]
        private Button thumbnail;
        [SerializeField]
        private GameObject selectedMark;
        [SerializeField]
        private GameObject newMark;

        [NonSerialized]
        private Skin skin;

        public void SetSkin(Skin skin)
        {
            this.skin = skin;
            Refresh();
        }

        public void Refresh()
        {
            // Always interactable, so unavailable skins still receive clicks and long presses.
            thumbnail.interactable = true;
            var availableColor = SkinSelector.Instance.AvailableColor;
            var unavailableColor = SkinSelector.Instance.UnavailableColor;
            thumbnail.image.sprite = skin.Thumbnail;

            var colors = thumbnail.colors;
            var duration = colors.fadeDuration;
            // The fade duration is zeroed while the new colours are applied, so the change shows
            // at once; a second assignment then restores it.
            colors.fadeDuration = 0f;
            if (skin.IsAvailable())
            {
                colors.normalColor = availableColor;
                // The pressed tint is 90% of the available colour blended with 10% of the
                // unavailable colour, which shifts it slightly toward the unavailable tint.
                colors.pressedColor = availableColor * 0.9f + unavailableColor * 0.1f;
            }
            else
            {
                colors.normalColor = unavailableColor;
                colors.pressedColor = unavailableColor;
            }
            // The highlight matches the normal colour, so hovering shows no change.
            colors.highlightedColor = colors.normalColor;
            thumbnail.colors = colors;
            colors = thumbnail.colors;
            colors.fadeDuration = duration;
            thumbnail.colors = colors;

            selectedMark.SetActive(skin.IsSelected);
            newMark.SetActive(skin.IsNew());
        }

        public void OnClickButton()
        {
            SkinSelector.Instance.OnClickSkin(skin);
        }

        public void OnLongPressButton()
        {
            SkinSelector.Instance.OnLongPressSkin(skin);
        }
    }
}
