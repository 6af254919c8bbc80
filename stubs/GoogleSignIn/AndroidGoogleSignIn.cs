// Stand-in for the Google sign-in plug-in: the phone's Google account is setting GOOGLE_ACCOUNT,
// "id,display name,e-mail,photo URL". Unset, sign-in fails and the error callback runs.
using System;
using UnityEngine;

public class AndroidGoogleSignIn
{
    public static AndroidGoogleSignIn Init(GameObject callbackObject) => new AndroidGoogleSignIn();

    public void SignIn(string webClientId, Action<AndroidGoogleSignInAccount> success, Action<string> error)
    {
        string account = Environment.GetEnvironmentVariable("GOOGLE_ACCOUNT");
        if (string.IsNullOrEmpty(account))
        {
            error("no Google account on this phone");
            return;
        }
        string[] parts = account.Split(',');
        success(new AndroidGoogleSignInAccount { Id = parts[0], DisplayName = parts[1], Email = parts[2], PhotoUrl = parts[3] });
    }
}

public class AndroidGoogleSignInAccount
{
    public string Id { get; internal set; }
    public string DisplayName { get; internal set; }
    public string Email { get; internal set; }
    public string PhotoUrl { get; internal set; }
}
