/*
 * Greys a UI button's child text while the button is not interactable and restores the saved color
 * when it is. Update checks each frame but writes only when the state changes.
 */
using UnityEngine;
using UnityEngine.UI;


namespace UTNotifications
{
    /**
	 * Helper class to help UI buttons for notifications look like a disabled button instead of just disappearing.
	 */
    [RequireComponent(typeof(UnityEngine.UI.Button))]
    public class ButtonHelper : MonoBehaviour
    {
        private UnityEngine.UI.Button button;
        private Text text;

        private Color initialColor;
        public Color DisabledColor = new Color(0.462f, 0.482f, 0.494f);

        /// <summary>
        /// Starts true to match the initial text color. A button disabled at start turns grey on
        /// its first Update.
        /// </summary>
        private bool lastInteractable = true;

        void Start()
        {
            // Find the button component.
            button = GetComponent<UnityEngine.UI.Button>();

            // Find the text component.
            text = transform.GetComponentInChildren<Text>();

            // Save the text's initial color.
            initialColor = text.color;
        }

        void Update()
        {
            if (lastInteractable != button.interactable)
            {
                lastInteractable = button.interactable;
                text.color = lastInteractable ? initialColor : DisabledColor;
            }
        }
    }
}
