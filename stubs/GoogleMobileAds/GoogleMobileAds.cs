// Stand-in for the ads plug-in's types and the Google sign-in status code, only so that the interfaces in src/
// compile; nothing calls them.
using System;

namespace GoogleMobileAds.Api
{
    public class AdRequest { }

    public class AdFailedToLoadEventArgs : EventArgs { }

    public class CustomNativeEventArgs : EventArgs { }
}

namespace Google
{
    public enum GoogleSignInStatusCode { }
}
