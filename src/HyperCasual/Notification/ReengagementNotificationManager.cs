/*
 * Schedules local reengagement notifications through UTNotifications from a JSON list of entries,
 * each with a body, an optional title, a delay, a time of day, a repeat rule and a badge. Init
 * waits for the notification manager, loads and validates the list, then cancels notifications
 * left from a previous session. A valid list hooks suspend to schedule every valid entry and hooks
 * resume to cancel them. The number of IDs used is stored in encrypted PlayerPrefs, so cancelling
 * can walk the same ID range after a restart.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using HyperCasual.Utility;
using UnityEngine;
using UnityEngine.SceneManagement;
using UTNotifications;

namespace HyperCasual.Notification
{
	public class ReengagementNotificationManager : SettingsObject<ReengagementNotificationManager>, IInitializable
	{
		private enum Mode
		{
			DefaultJson,
			RemoteConfig
		}

		[Serializable]
		private class ReengagementRemoteConfig
		{
			[SerializeField]
			private ReengagementNotification[] notifications;
			
			/// <summary>
			/// Drops null entries and entries that are not valid, and writes the filtered array
			/// back so later calls only recheck the survivors. With no array at all the result is
			/// an empty list.
			/// </summary>
			public List<ReengagementNotification> GetValidNotifications ()
			{
				if (this.notifications == null) {
					return new List<ReengagementNotification> ();
				}

				this.notifications = 	this.notifications
													.Where (n => n?.IsValid == true)
													.ToArray ();
				return this.notifications.ToList ();
			}
			
			public override string ToString ()
			{
				var stringBuilder = new StringBuilder ();

				stringBuilder.AppendLine ("ReengagementNotifications: ");
				foreach (ReengagementNotification reengagementNotification in this.notifications) {
					stringBuilder.AppendFormat ("  {0}", reengagementNotification);
					stringBuilder.AppendLine ();
				}

				return stringBuilder.ToString ();
			}
		}

		/// <summary>
		/// Its strings are parsed by Validate on the first access to any computed property, and the
		/// results are cached in the underscore fields.
		/// </summary>
		[Serializable]
		private class ReengagementNotification
		{
			public enum NotificationType
			{
				Undefined = -1,
				Delayed = 0,
				Timed = 1
			}

			[SerializeField]
			private string title;

			/// <summary>
			///     通知の本文
			/// </summary>
			[SerializeField]
			private string body; //Required. 

			[SerializeField]
			private string delay; //Optional. example: 1d 3h 4m 12s

			private TimeSpan _delay;

			[SerializeField]
			private string time; //Optional. example: 18:00:00

			private TimeSpan _time;

			[SerializeField]
			private string repeat; //Optional only valid when time frame has been designated. example: 1d 3h 4m 12s x4

			private TimeSpan _repeatInterval;

			private int _repeatCount;

			private const char RepeatSplitter = 'x';

			/// <summary>
			///     通知のバッジ数
			/// </summary>
			[SerializeField]
			private int badge = -1;

			private NotificationType _type;

			private bool isValid;

			/// <summary>
			/// Once set, Validate returns the cached result without parsing again or logging again.
			/// </summary>
			private bool isValidated;

			/// <summary>
			/// With no title, the body becomes the title and a fixed prompt becomes the body.
			/// </summary>
			public string Title => string.IsNullOrEmpty (this.title) ? this.body : this.title;

			/// <summary>
			///     通知の本文。
			/// </summary>
			public string Body => string.IsNullOrEmpty (this.title) ? "Tap to play!" : this.body;

			/// <summary>
			///     通知のバッジ数。
			/// </summary>
			public int Badge => this.badge;

			/// <summary>
			/// Computed from the current time each time it is read. For a Timed entry, the delay is
			/// added to now, midnight of that day is taken and the time of day is added; if that is
			/// already past, a day is added. At 20:00 with no delay and time 18:00:00, this gives
			/// tomorrow at 18:00. Undefined gives DateTime(0), which IsValid rejects.
			/// </summary>
			public DateTime Schedule {
				get {
					Validate ();

					if (this.Type == NotificationType.Delayed) {
						return DateTime.Now.Add (this._delay);
					}

					if (this.Type == NotificationType.Timed) {
						DateTime scheduledNotification = DateTime.Now.Add (this._delay).Date.Add (this._time);
						if (scheduledNotification < DateTime.Now) {
							scheduledNotification = scheduledNotification.AddDays (1);
						}

						return scheduledNotification;
					}

					return new DateTime (0);
				}
			}

			public TimeSpan RepeatInterval {
				get {
					Validate ();
					return this._repeatInterval;
				}
			}

			/// <summary>
			///     計算された繰り返し発生の回数。
			/// </summary>
			public int RepeatCount {
				get {
					Validate ();
					return this._repeatCount;
				}
			}

			/// <summary>
			///     この通知の種類。
			/// </summary>
			public NotificationType Type {
				get {
					Validate ();
					return this._type;
				}
			}

			/// <summary>
			/// Needs both a successful parse and a first firing still in the future.
			/// </summary>
			public bool IsValid {
				get {
					Validate ();
					return this.isValid && this.Schedule > DateTime.Now;
				}
			}

			/// <summary>
			/// Checks the body, then the schedule, then the repeat rule, and stops at the first
			/// failure.
			/// </summary>
			public bool Validate ()
			{
				if (this.isValidated)
					return this.isValid;

				if (!ValidateBody ()) {
					this.isValid = false;
					this.isValidated = true;
					return this.isValid;
				}

				if (!ValidateSchedule ()) {
					this.isValid = false;
					this.isValidated = true;
					return this.isValid;
				}

				if (!ValidateRepeat ()) {
					this.isValid = false;
					this.isValidated = true;
					return this.isValid;
				}

				this.isValid = true;
				this.isValidated = true;
				return this.isValid;
			}

			private bool ValidateBody ()
			{
				if (this.body == null)
					return false;

				// The trimmed body is stored, so a body of only spaces counts as empty.
				this.body = this.body.Trim();
				if (this.body.Length == 0)
					return false;

				return true;
			}

			private bool ValidateSchedule ()
			{
				// An empty delay leaves _delay at zero; a negative or unparsable delay makes the
				// entry invalid.
				if (!string.IsNullOrEmpty (this.delay)) {
					var delayUnityTimeSpan = UnityTimeSpan.Zero; //{00:00:00} in default
					if (!UnityTimeSpan.TryParse (this.delay, out delayUnityTimeSpan) || delayUnityTimeSpan.Value < 0) {
						Debug.LogWarning ("Fail to parse delay for " + this.delay);
						return false;
					}

					this._delay = delayUnityTimeSpan.ToTimeSpan ();
				}

				if (string.IsNullOrEmpty (this.time)) {
					//If time is omitted, regard as Delayed notification
					this._type = NotificationType.Delayed;
					return true;
				}

				var timeInterval = TimeSpan.Zero; //{00:00:00} in default
				if (TimeSpan.TryParse (this.time, out timeInterval)) {
					this._time = timeInterval;
					this._type = NotificationType.Timed;
					return true;
				}

				Debug.LogWarning ("Fail to parse time for " + this.time);
				this._type = NotificationType.Undefined;

				//Return value should be false!
				return false;
			}

			private bool ValidateRepeat ()
			{
				if (string.IsNullOrEmpty (this.repeat)) {
					//If repeat is omitted, notify only once
					this._repeatCount = 1;
					return true;
				}

				// For "1d 3h 4m 12s x4" the tokens are "1d 3h 4m 12s " and "4", giving that
				// interval and four firings.
				var repeatTokens = this.repeat.ToLower().Split (RepeatSplitter);

				var repeatIntervalUnityTimeSpan = UnityTimeSpan.Zero; //{00:00:00} in default
				if (UnityTimeSpan.TryParse (repeatTokens[0], out repeatIntervalUnityTimeSpan) &&
					repeatIntervalUnityTimeSpan.Value > 0) {
					this._repeatInterval = repeatIntervalUnityTimeSpan.ToTimeSpan ();

					//Validate Repeat Count
					if (repeatTokens.Length >= 2) {
						int repeatCount = 0;
						// A count that fails to parse, or is zero or less, makes the entry
						// invalid.
						if (!int.TryParse (repeatTokens[1].Trim (), out repeatCount) || repeatCount <= 0) {
							if (repeatCount <= 0) {
								Debug.LogWarningFormat ("The repeat count[{0}] is invalid", repeatCount);
								return false;
							}

							Debug.LogWarning ("Fail to parse repeat count for " + this.repeat);

							return false;
						}

						this._repeatCount = repeatCount;
					} else {
						// With no count given, 100 firings are scheduled.
						this._repeatCount = 100;
						Debug.LogWarningFormat ("Repeat Count {0}(MaxRepeatCount) is not recomended", this._repeatCount);
					}

					return true;
				}

				Debug.LogWarning ("Fail to parse repeat interval for " + this.repeat);
				return false;
			}

			/// <summary>
			/// An entry with a RepeatCount below 1, as after a failed body check, prints as
			/// Undefined.
			/// </summary>
			public override string ToString ()
			{
				switch (this.Type) {
					case NotificationType.Delayed:
						if (this.RepeatCount == 1) 
							return string.Format ("[Reengagement: Delayed({0}) - {1}]", this.delay, this.body);
						if (this.RepeatCount > 1) 
							return string.Format ("[Reengagement: Delayed({0} {1}) - {2}]", this.delay, this.repeat, this.body);
						break;
					case NotificationType.Timed:
						if (this.RepeatCount == 1) 
							return string.Format ("[Reengagement: Timed({0}+{1}) - {2}]", this.delay, this.time, this.body);
						if (this.RepeatCount > 1) 
							return string.Format ("[Reengagement: Timed({0}+{1} {2}) - {3}]", this.delay, this.time, this.repeat, this.body);
						break;
				}

				return "[Reengagement: Undefined]";
			}
		}

		/// <summary>
		///     通知が許可されていなくても通知を有効化するかどうか。
		/// </summary>
		[SerializeField]
		private bool enablesOnInstall;
		/// <summary>
		/// Read in development builds set to DefaultJson, and by
		/// DecodeDefaultReengagementRemoteConfigJson.
		/// </summary>
		[SerializeField, Multiline (10)]
		private string defaultReengagementRemoteConfigJson;

		/// <summary>
		///     デバッグログを表示するかどうか。
		/// </summary>
		[Header ("Debug")]
		[SerializeField]
		private bool showsDebugLog;

		/// <summary>
		///     開発ビルドで構成を読み取るモード。
		/// </summary>
		[SerializeField]
		private Mode modeInDevelopmentBuild;

		[NonSerialized]
		private ReengagementRemoteConfig reengagementConfig;

		/// <summary>
		/// PlayerPrefs key for how many notification IDs the last scheduling pass used.
		/// </summary>
		private const string ReengagementRemoteConfigKey = "reengagement";

		/// <summary>
		///     通知IDのオフセット。
		/// </summary>
		private const int IdOffset = 1000000000;

		/// <summary>
		/// Runs once, and only when notifications are allowed or enablesOnInstall is set. The list
		/// is loaded before old notifications are cancelled.
		/// </summary>
		public void Init()
		{
			if (IsInitialized) return;
			IsInitialized = true;
			
			if (Manager.Instance.NotificationsAllowed () || enablesOnInstall) {
				InitUTNotifications (() => {
					LoadReengagementNotifications();
					HideAndCancelReengagementNotifications();
				});
			}
		}

		/// <summary>
		/// Subscribing before Initialize means the callback also runs if the event is raised during
		/// that call.
		/// </summary>
		private void InitUTNotifications (Action inited = null)
		{
			if (Manager.Instance.Initialized) {
				inited?.Invoke ();
				return;
			}

			if (inited != null) {
				Manager.Instance.OnInitialized += () => {
					inited ();
				};
			}

			Manager.Instance.Initialize (true);
		}
		
		public void LoadReengagementNotifications ()
		{
			// Removing the handlers first keeps repeated loads from adding them twice. If nothing
			// validates below, the config stays null and no handlers remain.
			reengagementConfig = null;
			ApplicationStatusDetector.Instance.OnSuspend.RemoveListener (ScheduleReengagementNotifications);
			ApplicationStatusDetector.Instance.OnResume.RemoveListener (HideAndCancelReengagementNotifications);

			if (Debug.isDebugBuild && this.modeInDevelopmentBuild == Mode.DefaultJson) {
				var remoteConfig = JsonUtility.FromJson<ReengagementRemoteConfig> (this.defaultReengagementRemoteConfigJson);
				ValidateReengagementRemoteConfig (remoteConfig);
			}
		}

		/// <summary>
		/// With isForCheck the list is only counted and logged. Otherwise it becomes the active
		/// config, the handlers are added, and push notifications are enabled once the manager is
		/// ready.
		/// </summary>
		private bool ValidateReengagementRemoteConfig (ReengagementRemoteConfig config, bool isForCheck = false)
		{
			if (config == null) {
				this.ShowLogFormat ("NO reengagement notifications.");
				return false;
			}

			var validNotifications = config.GetValidNotifications ();

			if (validNotifications.Count == 0) {
				ShowLogFormat ("NO valid reengagement notifications. The config may be wrong.");
				return false;
			}

			if (!isForCheck) {
				this.reengagementConfig = config;
				ApplicationStatusDetector.Instance.OnSuspend.AddListener (ScheduleReengagementNotifications);
				ApplicationStatusDetector.Instance.OnResume.AddListener (HideAndCancelReengagementNotifications);
				InitUTNotifications (() => {
					Manager.Instance.SetPushNotificationsEnabled (true);
				});
			}
			
			ShowLogFormat ("{0} valid reengagement notifications. {1}", validNotifications.Count, config);
			return true;
		}
		
		/// <summary>
		/// IDs run from IdOffset + 1 across all entries and repeats. For example, one entry
		/// repeating 3 times and another firing once take 1000000001 to 1000000004, and 4 is saved.
		/// </summary>
		private void ScheduleReengagementNotifications ()
		{
			var notificationId = 0;

			var validNotifications = this.reengagementConfig.GetValidNotifications ();

			foreach (ReengagementNotification notification in validNotifications) {
				if (!notification.IsValid) {
					continue;
				}

				for (var count = 0; count < notification.RepeatCount; count++) {
					notificationId++;
					int id = IdOffset + notificationId;
					// Each repeat is offset from the first firing by the interval times its index.
					DateTime scheduledAt = notification.Schedule.AddSeconds (notification.RepeatInterval.TotalSeconds * count);

					Manager.Instance.ScheduleNotification (scheduledAt, notification.Title, notification.Body, id, null, null, notification.Badge);
				}
			}

			IOUtility.PlayerPrefs.SaveEncryptedInt (ReengagementRemoteConfigKey, notificationId);
			this.ShowLogFormat ("Schedule and save {0} notifications in total.", notificationId);
		}

		/// <summary>
		/// Matches the resume event's TimeSpan parameter; the suspended duration is not used.
		/// </summary>
		private void HideAndCancelReengagementNotifications (TimeSpan suspended)
		{
			HideAndCancelReengagementNotifications ();
		}

		/// <summary>
		/// Walks the same ID range that scheduling saved, hiding and cancelling each ID, then
		/// deletes the key.
		/// </summary>
		private void HideAndCancelReengagementNotifications ()
		{	
			var notificationTotalCount = IOUtility.PlayerPrefs.LoadEncryptedInt (ReengagementRemoteConfigKey);

			for (int id = IdOffset + 1; id <= IdOffset + notificationTotalCount; id++) {
				Manager.Instance.HideNotification (id);
				Manager.Instance.CancelNotification (id);
			}

			IOUtility.PlayerPrefs.DeleteEncryptedKey (ReengagementRemoteConfigKey);
		}

		private void ShowLog (string message)
		{
			this.ShowLogFormat (message);
		}

		private void ShowLogFormat (string message, params object[] args)
		{
			if (this.showsDebugLog && Debug.isDebugBuild) {
				Debug.LogFormat (message, args);
			}
		}

		/// <summary>
		///     DefaultJsonのコンフィグを読み取ります
		/// </summary>
		public bool DecodeDefaultReengagementRemoteConfigJson ()
		{
			// Check-only mode leaves the active config and the handlers untouched.
			var remoteConfig = JsonUtility.FromJson<ReengagementRemoteConfig> (this.defaultReengagementRemoteConfigJson);
			return ValidateReengagementRemoteConfig (remoteConfig, true);
		}

		bool IInitializable.IsInitialized => this.IsInitialized;
	}
}
