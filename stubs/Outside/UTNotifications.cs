// Stand-in for the UTNotifications plugin's core (Manager, Settings, ValidatedInputField): notifications are kept in a list and printed, not shown.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;
using UnityEngine;

namespace UTNotifications
{
    public class Manager
    {
        public class ScheduledNotification
        {
            public int id;
            public DateTime triggerDateTime;
            public string title;
            public string text;
        }

        private static Manager instance;
        public static Manager Instance => instance ??= new Manager();

        private readonly List<ScheduledNotification> scheduled = new List<ScheduledNotification>();
        private bool pushNotificationsEnabled;

        public bool Initialized { get; private set; }
        public event Action OnInitialized;

        // The notifications waiting for their time.
        public IReadOnlyList<ScheduledNotification> Scheduled => scheduled;

        public bool Initialize(bool willHandleReceivedNotifications)
        {
            if (!Initialized)
            {
                Initialized = true;
                OnInitialized?.Invoke();
            }
            return true;
        }

        // The device lets the app post notifications.
        public bool NotificationsAllowed() => true;

        public void SetPushNotificationsEnabled(bool enable)
        {
            pushNotificationsEnabled = enable;
        }

        public bool PushNotificationsEnabled() => pushNotificationsEnabled;

        // A notification with the same id replaces the one scheduled before.
        public void ScheduleNotification(DateTime triggerDateTime, string title, string text, int id, IDictionary<string, string> userData = null, string notificationProfile = null, int badgeNumber = -1)
        {
            scheduled.RemoveAll(n => n.id == id);
            scheduled.Add(new ScheduledNotification { id = id, triggerDateTime = triggerDateTime, title = title, text = text });
            Engine.Print("notification scheduled: " + id + " " + triggerDateTime.ToString("yyyy-MM-dd HH:mm:ss", CultureInfo.InvariantCulture) + " " + title);
        }

        public void HideNotification(int id)
        {
            Engine.Print("notification hidden: " + id);
        }

        public void CancelNotification(int id)
        {
            scheduled.RemoveAll(n => n.id == id);
            Engine.Print("notification cancelled: " + id);
        }
    }

    public class Settings
    {
        private static Settings instance;
        public static Settings Instance => instance ??= new Settings();

        public bool PushNotificationsEnabledFirebase { get; set; }
        public bool PushNotificationsEnabledAmazon { get; set; }
    }

    // An input whose text must match a pattern.
    public class ValidatedInputField : MonoBehaviour
    {
        public string text = "";
        public string pattern = ".+";

        public bool IsValid() => Regex.IsMatch(text ?? "", pattern);
    }
}
