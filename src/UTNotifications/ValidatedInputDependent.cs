/*
 * Keeps the attached Button interactable only while every listed validated input field reports
 * valid, rechecking each frame in Update. Start can turn the component off when
 * AllowWhenPushDisabled is set and neither the Firebase nor the Amazon push setting is on; Update
 * then never runs and the button keeps whatever state it had. Otherwise Start caches the Button
 * that Update writes to.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UTNotifications
{
    /// <summary>
    /// Disables button if validated input fields are not valid
    /// </summary>
    [RequireComponent(typeof(UnityEngine.UI.Button))]
    public class ValidatedInputDependent : MonoBehaviour
    {
        public bool AllowWhenPushDisabled;

        /// <summary>
        /// Input fields need to be valid to enable button
        /// </summary>
        public ValidatedInputField[] ValidatedInputFields;

        UnityEngine.UI.Button button;


        void Start()
        {
            if (AllowWhenPushDisabled && !PushNotificationsEnabled())
            {
                enabled = false;
                return;
            }

            button = GetComponent<UnityEngine.UI.Button>();
        }

        void Update()
        {
            bool valid = true;

            // An empty array leaves valid true, so the button is enabled.
            foreach (var item in ValidatedInputFields)
            {
                if (!item.IsValid())
                {
                    valid = false;
                    break;
                }
            }

            button.interactable = valid;
        }

        bool PushNotificationsEnabled()
        {
            return (Settings.Instance.PushNotificationsEnabledFirebase || Settings.Instance.PushNotificationsEnabledAmazon);
        }
    }
}
