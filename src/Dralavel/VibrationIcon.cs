/*
 * Toggle icon for vibration. On activation, it loads the saved setting into Config, applies it to
 * VibrationManager and updates the icon. Each click flips the setting, saves it under the same key
 * and applies it again, and the sprite and tint follow the current value.
 */
using HyperCasual;
using HyperCasual.IOUtility;
using HyperCasual.Vibration;
using UnityEngine;
using UnityEngine.UI;

namespace Dralavel
{
    public class VibrationIcon : ImageParts
    {
        [SerializeField] private Sprite enableState;
        [SerializeField] private Sprite disableState;
        private const string key = "Vibration";
        [SerializeField] private Color activeColor;
        [SerializeField] private Color deactiveColor;

        protected override void OnActivate()
        {
            base.OnActivate();

            // The default of true means vibration starts enabled when nothing has been saved yet.
            SingletonMonoBehaviour<Config>.Instance.CanPlayVibration = HyperCasual.IOUtility.PlayerPrefs.LoadEncryptedBool(key, true);

            SettingsObject<VibrationManager>.Instance.SetEnable(SingletonMonoBehaviour<Config>.Instance.CanPlayVibration);
            UpdateState(SingletonMonoBehaviour<Config>.Instance.CanPlayVibration);
        }

        public void OnClick()
        {
            ChangeMode();
        }

        private void ChangeMode()
        {
            SingletonMonoBehaviour<Config>.Instance.CanPlayVibration = !SingletonMonoBehaviour<Config>.Instance.CanPlayVibration;
            // Saved immediately, so the next activation reads the new value.
            HyperCasual.IOUtility.PlayerPrefs.SaveEncryptedBool(key, SingletonMonoBehaviour<Config>.Instance.CanPlayVibration);

            SettingsObject<VibrationManager>.Instance.SetEnable(SingletonMonoBehaviour<Config>.Instance.CanPlayVibration);
            UpdateState(SingletonMonoBehaviour<Config>.Instance.CanPlayVibration);
        }

        private void UpdateState(bool isActive)
        {
            // Sprite and color are both chosen from the same flag.
            ChangeImage(isActive ? enableState : disableState);
            if (isActive)
            {
                ChangeColor(activeColor);
            }
            else
            {
                ChangeColor(deactiveColor);
            }
        }
    }
}
