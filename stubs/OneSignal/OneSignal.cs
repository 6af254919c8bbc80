// Stand-in for the OneSignal push service: EndInit registers the handler for tapped notifications and gives this
// device a push id; Tap stands for the phone delivering a tap to that handler.
using System;
using System.Collections.Generic;

public class OneSignal
{
    public delegate void NotificationOpened(OSNotificationOpenedResult result);

    public enum OSInFocusDisplayOption
    {
        None
    }

    static NotificationOpened openedHandler;
    static string userId;

    /// <summary>
    /// The app id is ignored here, while the real OneSignal SDK registers the device under it.
    /// </summary>
    public static UnityBuilder StartInit(string appId) => new UnityBuilder();

    public class UnityBuilder
    {
        NotificationOpened handler;

        public UnityBuilder HandleNotificationOpened(NotificationOpened handler)
        {
            this.handler = handler;
            return this;
        }

        /// <summary>
        /// The display option is ignored here, while the real SDK applies it to notifications that
        /// arrive while the app is in focus.
        /// </summary>
        public UnityBuilder InFocusDisplaying(OSInFocusDisplayOption display) => this;

        public void EndInit()
        {
            openedHandler = handler;
            userId ??= Guid.NewGuid().ToString();
            UnityEngine.Debug.Log("OneSignal: initialised, push id " + userId);
        }
    }

    // Before EndInit the device has no push id.
    public static OSPermissionSubscriptionState GetPermissionSubscriptionState() =>
        new OSPermissionSubscriptionState { subscriptionStatus = new OSSubscriptionState { userId = userId } };

    internal static void Tap(string body, Dictionary<string, object> additionalData)
    {
        var payload = new OSNotificationPayload { body = body, additionalData = additionalData };
        openedHandler(new OSNotificationOpenedResult
        {
            notification = new OSNotification { payload = payload, isAppInFocus = false },
            action = new OSNotificationAction { actionID = null }
        });
    }
}

public class OSPermissionSubscriptionState
{
    public OSSubscriptionState subscriptionStatus;
}

public class OSSubscriptionState
{
    public string userId;
}

public class OSNotificationOpenedResult
{
    public OSNotification notification;
    public OSNotificationAction action;
}

public class OSNotification
{
    public OSNotificationPayload payload;
    public bool isAppInFocus;
}

public class OSNotificationPayload
{
    public string body;
    public Dictionary<string, object> additionalData;
}

public class OSNotificationAction
{
    public string actionID;
}
