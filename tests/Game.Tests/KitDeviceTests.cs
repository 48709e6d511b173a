/*
 * Tests re-engagement notifications and vibration through the lines the engine writes, read with
 * TakeLines. Notifications come from a JSON config on the registered asset: pausing schedules
 * them, resuming cancels them, and the next launch cancels any left scheduled. Entries with an
 * unusable delay are left out. Vibration writes one line per type only while switched on, and the
 * switch outlasts a restart.
 */
using System.Linq;
using HyperCasual.Notification;
using HyperCasual.Vibration;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    public class KitDeviceTests : KitTest
    {
        // Re-engagement settings as the start registers them, initialised as at launch.
        void BootNotifications(string notificationsJson)
        {
            // Wraps the given entries in the config's notifications array, then calls Init as the
            // app does at launch, so each test can pick its own entries.
            Register(Asset<ReengagementNotificationManager>(("defaultReengagementRemoteConfigJson", "{ \"notifications\": [" + notificationsJson + "] }")));
            ReengagementNotificationManager.Instance.Init();
        }

        /// <summary>
        /// The second entry has a fixed time of day and a repeat; from these two entries the test
        /// expects three schedules.
        /// </summary>
        const string TwoNotifications =
            "{ \"title\": \"Come back\", \"body\": \"Drive on\", \"delay\": \"1d\" }," +
            "{ \"body\": \"Evening ride\", \"delay\": \"1d\", \"time\": \"18:00:00\", \"repeat\": \"1d x2\" }";

        [Fact]
        public void PauseSchedulesTheNotificationsAndResumeCancelsThem()
        {
            BootNotifications(TwoNotifications);

            // Sending pause is what schedules. Ids are asserted to start at 1000000001, and the
            // third schedule gets 1000000003.
            Engine.SendPause(true);
            var scheduled = TakeLines();
            Assert.Equal(3, scheduled.Length);
            Assert.StartsWith("notification scheduled: 1000000001 ", scheduled[0]);
            Assert.EndsWith(" Come back", scheduled[0]);
            Assert.StartsWith("notification scheduled: 1000000003 ", scheduled[2]);
            Engine.SendPause(false);
            Assert.Equal(3, TakeLines().Count(l => l.StartsWith("notification cancelled: ")));
            // Resuming also empties the notification manager's own list, not only the log.
            Assert.Empty(UTNotifications.Manager.Instance.Scheduled);

            // Left scheduled when the process ended: the next launch cancels them.
            Engine.SendPause(true);
            // The app ends while paused, so its three notifications stay scheduled into the next
            // launch.
            Restart();
            // Discards the lines from the restart so the count below sees only what Init writes.
            TakeLines();
            BootNotifications(TwoNotifications);
            Assert.Equal(3, TakeLines().Count(l => l.StartsWith("notification cancelled: ")));
        }

        [Fact]
        public void ANotificationWithABadDelayIsLeftOut()
        {
            // Only the third entry is usable: one delay cannot be read and the other is negative.
            BootNotifications(
                "{ \"body\": \"Unreadable\", \"delay\": \"one day\" }," +
                "{ \"body\": \"Past\", \"delay\": \"-2h\" }," +
                "{ \"title\": \"Kept\", \"body\": \"Drive on\", \"delay\": \"2h\" }");

            Engine.SendPause(true);
            var line = Assert.Single(TakeLines());
            // The kept entry still gets the first id, so ids go only to entries that are kept.
            Assert.StartsWith("notification scheduled: 1000000001 ", line);
            Assert.EndsWith(" Kept", line);
        }

        [Fact]
        public void VibrationPlaysEachTypeOnlyWhileSwitchedOnAndKeepsTheSwitch()
        {
            // The switch is turned off before Restart, to show it is saved and not only held in
            // memory.
            VibrationManager.Instance.SetEnable(false);
            Restart();
            Assert.False(VibrationManager.Instance.Vibrate(VibrationManager.VibrationType.ImpactLight));
            Assert.Empty(TakeLines());

            VibrationManager.Instance.SetEnable(true);
            // Loops over the enum in declaration order, and each type's line is expected at the
            // same place in the list below; short impacts give a duration, the longer types a
            // pattern.
            foreach (VibrationManager.VibrationType type in System.Enum.GetValues(typeof(VibrationManager.VibrationType)))
            {
                Assert.True(VibrationManager.Instance.Vibrate(type));
            }
            Assert.Equal(new[]
            {
                "vibrate: 15 ms", "vibrate: 20 ms", "vibrate: 30 ms", "vibrate: 40 ms",
                "vibrate: pattern 0 15 60 15 repeat -1", "vibrate: pattern 0 15 120 15 repeat -1",
                "vibrate: pattern 0 15 50 15 50 20 repeat -1", "vibrate",
            }, TakeLines());
        }

        [Fact]
        public void AVibrationTypeSwitchedOffInTheSettingsPlaysNothing()
        {
            // An asset whose impactHeavy setting is false, so only that type is switched off.
            Register(Asset<VibrationManager>(("impactHeavy", false)));

            Assert.False(VibrationManager.Instance.Vibrate(VibrationManager.VibrationType.ImpactHeavy));
            Assert.Empty(TakeLines());
        }
    }
}
