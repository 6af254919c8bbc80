/*
 * Checks Google sign-in through SceneController.Login. A success logs in to the game server, saves
 * the key, coins and flags, and opens HomeScreen. A failed sign-in, or a failed login request,
 * prints an error label and opens no scene.
 */
using System;
using UnityEngine;
using Xunit;

public class LoginTests : Scene
{
    [Fact]
    public void SignInLogsInWithTheInviteAndPushIdAndSavesTheDecryptedKey()
    {
        // The account is given as id, name, email and photo URL, separated by commas.
        Environment.SetEnvironmentVariable("GOOGLE_ACCOUNT", "g-2002,Bea Ray,bea@example.com,http://photos.invalid/bea.png");
        Environment.SetEnvironmentVariable("FIREBASE_INVITE", "inv-7");

        var stage = Stage.Run("SceneController", "Login");

        Assert.Equal("HomeScreen", stage.scene);
        // The saved key must match the one the game server derives from the account id.
        Assert.Equal(GameServer.PrivateKey("g-2002"), PlayerPrefs.GetString("PrivateKey"));
        Assert.Equal(150, PlayerPrefs.GetInt("Coins"));
        Assert.Equal("yes", PlayerPrefs.GetString("LoginCompleted"));
        Assert.Equal("1", PlayerPrefs.GetString("TabID"));
        Assert.EndsWith("/invite/g-2002", PlayerPrefs.GetString("InvitationID"));
        var form = GameServer.players["g-2002"];
        Assert.Equal("bea@example.com", form["email"]);
        // The invite from FIREBASE_INVITE reaches the server as field key7, and onesignal_id must
        // hold a real, non-empty GUID.
        Assert.Equal("inv-7", form["key7"]);
        Assert.True(Guid.TryParse(form["onesignal_id"], out Guid pushId) && pushId != Guid.Empty);
    }

    [Fact]
    public void FailedSignInShowsTheError()
    {
        Stage stage = null;
        // The Scene constructor has cleared GOOGLE_ACCOUNT, so the Google sign-in itself fails
        // here.
        string printed = Printed(() => stage = Stage.Run("SceneController", "Login"));

        Assert.Contains("GUI.Label: Google Sign in Failed", printed);
        Assert.Null(stage.scene);
        Assert.False(PlayerPrefs.HasKey("LoginCompleted"));
    }

    [Fact]
    public void AFailedLoginRequestShowsTheErrorAndLeavesThePlayerSignedOut()
    {
        Environment.SetEnvironmentVariable("GOOGLE_ACCOUNT", "g-2002,Bea Ray,bea@example.com,http://photos.invalid/bea.png");
        Stage stage = null;
        // Printed is on the outside so that the label printed during the offline run is captured.
        string printed = Printed(() => stage = Offline(() => Stage.Run("SceneController", "Login")));

        Assert.Contains("GUI.Label: Login Failed", printed);
        Assert.Null(stage.scene);
        Assert.NotEqual("yes", PlayerPrefs.GetString("LoginCompleted"));
    }
}
