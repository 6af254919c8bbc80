/*
 * Turns opened OneSignal push notifications into scene changes. The first instance of this
 * component becomes the singleton and, if auto-init is on, initializes OneSignal after a
 * configured delay with a static tap handler. That handler raises the public NotificationOpened
 * event and then reads "tid" and "key" from the payload's additional data. It stores values in
 * PlayerPrefs and loads a scene chosen by the key. Most keys check the "LoginCompleted" preference
 * first: "no" loads the login scene and "yes" loads the key's target scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace EasyMobile
{

    [AddComponentMenu("")]
    public class NotificationManager : MonoBehaviour
    {
        /// <summary>
        /// Set by the first instance to wake. Later instances remove themselves, so the property
        /// keeps pointing at the first.
        /// </summary>
        public static NotificationManager Instance { get; private set; }

        void Awake()
        {
            if (Instance != null)
            {
                // Destroy(this) removes only this component, not its GameObject.
                Destroy(this);
            }
            else
            {
                Instance = this;
            }
        }

        void Start()
        {
            if (EM_Settings.Notification.IsAutoInit)
            {
                // Init waits AutoInitDelay seconds through the coroutine. With auto-init off,
                // nothing here calls Init, so callers must call it themselves.
                StartCoroutine(CRAutoInit(EM_Settings.Notification.AutoInitDelay));
            }
        }

        IEnumerator CRAutoInit(float delay)
        {
            yield return new WaitForSeconds(delay);

            Init();
        }

        // NOTE: You don't have to call this function if Auto-Init is enabled.
        public static void Init()
        {
            // Init is static and does not need Instance. The builder registers
            // HandleNotificationOpened as the tap callback, and the None option shows no alert for
            // notifications that arrive while the app is in the foreground.
            OneSignal.StartInit(EM_Settings.Notification.OneSignalAppId)
                     .HandleNotificationOpened(HandleNotificationOpened)
                     .InFocusDisplaying(OneSignal.OSInFocusDisplayOption.None)
                     .EndInit();
        }

        /// <summary>
        /// Occurs when a user taps on a notificaiton.
        /// </summary>
        public static event System.Action<string, string, Dictionary<string, object>, bool> NotificationOpened;

        static OneSignal.NotificationOpened co;
        /// <summary>
        /// OneSignal calls this when a notification is opened. All routing below depends on the
        /// string stored under "key".
        /// </summary>
        private static void HandleNotificationOpened(OSNotificationOpenedResult result)
        {
            var payload = result.notification.payload;
            var additionalData = payload.additionalData;
            var message = payload.body;
            var actionId = result.action.actionID;
            var inFocus = result.notification.isAppInFocus;

            // The event is raised before any routing and for every opened notification, including
            // ones whose key matches no branch below.
            if (NotificationOpened != null)
                NotificationOpened(message, actionId, additionalData, inFocus);

            object tid = string.Empty;
            object key = string.Empty;
            // Dictionary TryGetValue sets the out value to null when the entry is missing, so the
            // empty-string starting values are lost for a missing "tid" or "key".
            additionalData.TryGetValue("tid", out tid);
            additionalData.TryGetValue("key", out key);

            // A missing tid makes this "Value is :", since concatenating null adds nothing.
            PlayerPrefs.SetString("NotificationValues", "Value is :" + tid);
            // Equals called on the literal compares by string value and is false for a null or
            // non-string key. A missing key therefore falls through every branch and loads no
            // scene.
            if (("tournament_start").Equals(key))
            {
                // GetString returns an empty string for a preference that was never set. That
                // value is neither "no" nor "yes", so no scene loads.
                string check = PlayerPrefs.GetString("LoginCompleted");
                if (("no").Equals(check))
                {
                    SceneManager.LoadScene("LoginScreen");
                }
                else if (("yes").Equals(check))
                {
                    // "" + tid stores the id as text, and a null tid becomes an empty string.
                    PlayerPrefs.SetString("TID", "" + tid);
                    SceneManager.LoadScene("TournamentDetails");
                }
            }
            else if (("tournament_complete").Equals(key))
            {
                string check = PlayerPrefs.GetString("LoginCompleted");
                if (("no").Equals(check))
                {
                    SceneManager.LoadScene("LoginScreen");
                }
                else if (("yes").Equals(check))
                {
                    PlayerPrefs.SetString("TID", "" + tid);
                    SceneManager.LoadScene("TournamentDetails");
                }
            }
            else if (("tournament_leaderboard").Equals(key))
            {
                // Unlike the start and complete cases, the tournament id is saved before the login
                // check, so it is kept even when the user is sent to login.
                PlayerPrefs.SetString("TID", "" + tid);
                string check = PlayerPrefs.GetString("LoginCompleted");
                if (("no").Equals(check))
                {
                    SceneManager.LoadScene("LoginScreen");
                }
                else if (("yes").Equals(check))
                {
                    // The flag is "true" afterwards whether or not the key already existed, and it
                    // is set before the details scene loads.
                    if (!PlayerPrefs.HasKey("NotificationLeaderboard"))
                    {
                        PlayerPrefs.SetString("NotificationLeaderboard", "true");
                    }
                    else
                    {
                        PlayerPrefs.SetString("NotificationLeaderboard", "true");
                    }
                    SceneManager.LoadScene("TournamentDetails");
                }
            }
            else if (("winner").Equals(key))
            {
                string check = PlayerPrefs.GetString("LoginCompleted");
                if (("no").Equals(check))
                {
                    SceneManager.LoadScene("LoginScreen");
                }
                else if (("yes").Equals(check))
                {
                    SceneManager.LoadScene("WinnerScreen");
                }
            }
            else if (("deal").Equals(key))
            {
                string check = PlayerPrefs.GetString("LoginCompleted");
                if (("no").Equals(check))
                {
                    SceneManager.LoadScene("LoginScreen");
                }
                else if (("yes").Equals(check))
                {
                    // The deal flag is "true" before the store scene loads, whichever branch runs.
                    if (!PlayerPrefs.HasKey("NotificationDeal"))
                    {
                        PlayerPrefs.SetString("NotificationDeal", "true");
                    }
                    else
                    {
                        PlayerPrefs.SetString("NotificationDeal", "true");
                    }
                    SceneManager.LoadScene("Store");
                }
            }
            else if (("less_coins").Equals(key))
            {
                string check = PlayerPrefs.GetString("LoginCompleted");
                if (("no").Equals(check))
                {
                    SceneManager.LoadScene("LoginScreen");
                }
                else if (("yes").Equals(check))
                {
                    SceneManager.LoadScene("Store");
                }
            }
            else if (("rate_us").Equals(key))
            {
                string check = PlayerPrefs.GetString("LoginCompleted");
                if (("no").Equals(check))
                {
                    SceneManager.LoadScene("LoginScreen");
                }
                else if (("yes").Equals(check))
                {

                    // Same pattern: the rate flag is "true" before the home scene loads.
                    if (!PlayerPrefs.HasKey("NotificationRateus"))
                    {
                        PlayerPrefs.SetString("NotificationRateus", "true");
                    }
                    else
                    {
                        PlayerPrefs.SetString("NotificationRateus", "true");
                    }
                    SceneManager.LoadScene("HomeScreen");
                }
            }
            else if (("invite").Equals(key))
            {
                string check = PlayerPrefs.GetString("LoginCompleted");
                if (("no").Equals(check))
                {
                    SceneManager.LoadScene("LoginScreen");
                }
                else if (("yes").Equals(check))
                {
                    // The invite and share keys both lead to this scene.
                    SceneManager.LoadScene("FreeCoins");
                }
            }
            else if (("share").Equals(key))
            {
                string check = PlayerPrefs.GetString("LoginCompleted");
                if (("no").Equals(check))
                {
                    SceneManager.LoadScene("LoginScreen");
                }
                else if (("yes").Equals(check))
                {
                    SceneManager.LoadScene("FreeCoins");
                }
            }
            else if (("welcome").Equals(key))
            {
                // Welcome notifications go to the login scene without checking the login
                // preference.
                SceneManager.LoadScene("LoginScreen");
            }
        }
    }
}
