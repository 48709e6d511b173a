/*
 * Sound on/off button. On activation it reloads the saved flag into Config.CanPlaySound, each
 * click flips the flag and saves it, and the sprite and tint always follow the current flag.
 */
using HyperCasual;
using UnityEngine;

namespace Dralavel
{
    public class SeIcon : ImageParts
    {
        [SerializeField]
        Sprite enableState;

        [SerializeField]
        Sprite disableState;

        const string key = "SE";

        [SerializeField]
        Color activeColor, deactiveColor;

        protected override void OnActivate()
        {
            base.OnActivate();


            // Loads the encrypted bool under key "SE", falling back to true so that sound starts
            // on when nothing has been saved.
            SingletonMonoBehaviour<Config>.Instance.CanPlaySound = HyperCasual.IOUtility.PlayerPrefs.LoadEncryptedBool(key, true);

            UpdateState(SingletonMonoBehaviour<Config>.Instance.CanPlaySound);
        }

        public void OnClick()
        {
            ChangeMode();
        }

        private void ChangeMode()
        {
            

            SingletonMonoBehaviour<Config>.Instance.CanPlaySound = !SingletonMonoBehaviour<Config>.Instance.CanPlaySound;

            // Saving right after the flip keeps the stored value equal to Config, so the next
            // OnActivate restores the same state.
            HyperCasual.IOUtility.PlayerPrefs.SaveEncryptedBool(key , SingletonMonoBehaviour<Config>.Instance.CanPlaySound);

            UpdateState(SingletonMonoBehaviour<Config>.Instance.CanPlaySound);

            Debug.Log(SingletonMonoBehaviour<Config>.Instance.CanPlaySound + "------------------------------------------------");
        }

        /// <summary>
        /// true picks enableState with activeColor; false picks disableState with deactiveColor.
        /// </summary>
        void UpdateState(bool isActive)
        {
            ChangeImage(isActive == false ? disableState : enableState);

            if (isActive == true)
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
