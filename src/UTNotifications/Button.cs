/*
 * Holds a notification button's title and optional string key-value data. userData stays null when
 * it is omitted.
 */
using System.Collections.Generic;


namespace UTNotifications
{
    /**
	 * A button associated with local (interactive) notifications.
	 */
    public class Button
    {
        public string title; // The button's title.
        public IDictionary<string, string> userData; // Optional user data associated with the button (e.g. key-value pairs).

        public Button(string title, IDictionary<string, string> userData = null)
        {
            this.title = title;
            this.userData = userData;
        }
    }
}
