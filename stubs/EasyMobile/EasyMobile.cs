// Stand-in for the EasyMobile native-UI plug-in's members that the scripts call: plain notification settings,
// a rating popup that may be shown once (kept in PlayerPrefs, as the plug-in keeps it), and an alert and a share
// sheet that print what the phone would show.
using UnityEngine;

namespace EasyMobile
{
    public static class EM_Settings
    {
        public static NotificationSettings Notification { get; } = new NotificationSettings();
    }

    public class NotificationSettings
    {
        public bool IsAutoInit { get; set; } = true;
        public float AutoInitDelay { get; set; } = 0.1f;
        public string OneSignalAppId { get; set; } = "YOUR_ONESIGNAL_APP_ID";
    }

    public static class MobileNativeRatingRequest
    {
        const string ShownKey = "EM_RatingRequestShown";

        public static bool CanRequestRating() => !PlayerPrefs.HasKey(ShownKey);

        public static void RequestRating()
        {
            PlayerPrefs.SetInt(ShownKey, 1);
            Debug.Log("Rating popup: How would you rate this app?");
        }
    }

    public static class MobileNativeUI
    {
        public static void Alert(string title, string message) => Debug.Log("Alert \"" + title + "\": " + message);
    }

    public static class MobileNativeShare
    {
        public static void ShareURL(string url, string subject) => Debug.Log("Share sheet: " + url);
    }
}
