/*
 * Hides its GameObject at Start until the notification Manager reports it is initialized, then
 * shows it again; if the Manager is already initialized at Start, nothing changes. The handler and
 * OnDestroy both unsubscribe, so the subscription does not outlive this component.
 */
using UnityEngine;

namespace UTNotifications
{
    /// <summary>
    /// Waits until UT Notifications system will initialize, then enables GameObject.
    /// Attach this script to root of the panel.
    /// </summary>
    public class WaitForInitialized : MonoBehaviour
    {
        void Start()
        {
            // Init wasn't launched yet
            if (!Manager.Instance.Initialized) {

                // Wait
                Manager.Instance.OnInitialized += OnInitialized;

                // Hide until initialized
                gameObject.SetActive (false);
            }
        }

        void OnDestroy()
        {
            // The null check covers the Manager instance being gone before this object is
            // destroyed.
            if (Manager.Instance != null) {
                Manager.Instance.OnInitialized -= OnInitialized;
            }
        }

        void OnInitialized()
        {
            // Enable GameObject
            gameObject.SetActive (true);

            // Stop waiting
            Manager.Instance.OnInitialized -= OnInitialized;
        }
    }
}
