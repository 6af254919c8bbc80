// Stand-in for the Facebook plug-in's share: prints what the phone would share.
using UnityEngine;

public static class FacebookManager
{
    public static void Share() => Debug.Log("Facebook share dialog: the game's page");
}
