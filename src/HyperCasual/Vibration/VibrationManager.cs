/*
 * Plays haptic feedback by type, gated by a player-level on/off switch and per-type Inspector
 * flags. Init loads the switch from encrypted PlayerPrefs once, falling back to enableDefault, and
 * SetEnable writes it back, so the setting survives restarts. Vibrate checks the switch, then
 * IsSetType, then the type's own flag before calling AndroidHapticFeedback with a fixed duration
 * or pattern. UnityVibrate bypasses the flags and uses Handheld.Vibrate.
 */
using UnityEngine;

namespace HyperCasual.Vibration
{
    public class VibrationManager : SettingsObject<VibrationManager>, IInitializable
    {
        const string VibrationKey = "Vibration";

        public enum VibrationType
        {
            SelectionChange,
            ImpactLight,
            ImpactMedium,
            ImpactHeavy,
            NotificationSuccess,
            NotificationWarning,
            NotificationFailure,
            UnityVibrate,
        }

        [SerializeField] bool enableDefault = true;

        [SerializeField, Space] bool selectionChange = true;
        [SerializeField] bool impactLight = true;
        [SerializeField] bool impactMedium = true;
        [SerializeField] bool impactHeavy = true;
        [SerializeField] bool notificationSuccess = true;
        [SerializeField] bool notificationWarning = true;
        [SerializeField] bool notificationFailure = true;

        [Space]
        [SerializeField] bool isVibratingOnNonSupportedHapticFeedback = false;

        /// <summary>
        /// False until Init runs, so every Vibrate call before then returns false without
        /// vibrating.
        /// </summary>
        public bool Enable { get; private set; }

        public void SetEnable(bool enable)
        {
            // Saved before the property changes, so the stored and in-memory values match after
            // the call.
            IOUtility.PlayerPrefs.SaveEncryptedBool(VibrationKey, enable);
            Enable = enable;
        }

        public static bool IsSupported()
        {
            return true;
        }

        /// <summary>
        /// Impact durations increase from light to heavy; selection change is the shortest.
        /// </summary>
        const long DurationForSelectionChange = 15;
        const long DurationForImpactLight = 20;
        const long DurationForImpactMedium = 30;
        const long DurationForImpactHeavy = 40;

        /// <summary>
        /// Success and warning have four entries and differ only in the middle value; failure has
        /// six.
        /// </summary>
        static readonly long[] PatternForNotificationSuccess = new long[] { 0, 15, 60, 15 };
        static readonly long[] PatternForNotificationWarning = new long[] { 0, 15, 120, 15 };
        static readonly long[] PatternForNotificationFailure = new long[] { 0, 15, 50, 15, 50, 20 };

        public void Init()
        {
            // Only the first call loads the saved switch; later calls do nothing.
            if (!IsInitialized)
            {
                IsInitialized = true;
                Enable = IOUtility.PlayerPrefs.LoadEncryptedBool(VibrationKey, enableDefault);
            }
        }

        public bool Vibrate(VibrationType type)
        {
            // False means the switch or a flag blocked the call; true means a call was attempted,
            // not that the device vibrated.
            if (Enable == false) return false;

            // For the three notification types, IsSetType passes if any notification flag is on,
            // and the case below then checks the type's own flag: with only notificationWarning
            // on, NotificationSuccess returns true but plays nothing.
            if (!IsSetType(type)) return false;

            switch (type)
            {
                case VibrationType.SelectionChange:
                    if (selectionChange) AndroidHapticFeedback.Vibrate(DurationForSelectionChange);
                    break;

                case VibrationType.ImpactLight:
                    if (impactLight) AndroidHapticFeedback.Vibrate(DurationForImpactLight);
                    break;

                case VibrationType.ImpactMedium:
                    if (impactMedium) AndroidHapticFeedback.Vibrate(DurationForImpactMedium);
                    break;

                case VibrationType.ImpactHeavy:
                    if (impactHeavy) AndroidHapticFeedback.Vibrate(DurationForImpactHeavy);
                    break;

                case VibrationType.NotificationSuccess:
                    if (notificationSuccess) AndroidHapticFeedback.Vibrate(PatternForNotificationSuccess, -1);
                    break;

                case VibrationType.NotificationWarning:
                    if (notificationWarning) AndroidHapticFeedback.Vibrate(PatternForNotificationWarning, -1);
                    break;

                case VibrationType.NotificationFailure:
                    if (notificationFailure) AndroidHapticFeedback.Vibrate(PatternForNotificationFailure, -1);
                    break;

                case VibrationType.UnityVibrate:
                    // Ignores every per-type flag; only the Enable switch can stop it.
                    Handheld.Vibrate();
                    break;
            }

            return true;
        }

        bool IsSetType(VibrationType type)
        {
            bool isSetType = false;

            switch (type)
            {
                case VibrationType.SelectionChange:
                    isSetType = selectionChange;
                    break;
                case VibrationType.ImpactLight:
                    isSetType = impactLight;
                    break;
                case VibrationType.ImpactMedium:
                    isSetType = impactMedium;
                    break;
                case VibrationType.ImpactHeavy:
                    isSetType = impactHeavy;
                    break;
                case VibrationType.NotificationSuccess:
                case VibrationType.NotificationWarning:
                case VibrationType.NotificationFailure:
                    isSetType = notificationSuccess || notificationWarning || notificationFailure;
                    break;
                case VibrationType.UnityVibrate:
                    isSetType = true;
                    break;
            }

            return isSetType;
        }
    }
}
