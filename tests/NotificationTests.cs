/*
 * Checks where a tapped notification leads, based on its key and on whether LoginCompleted is yes,
 * and which flag preference it sets for the target screen.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

public class NotificationTests : Scene
{
    [Theory]
    [InlineData("tournament_start", "no", "LoginScreen", null)]
    [InlineData("tournament_start", "yes", "TournamentDetails", null)]
    [InlineData("tournament_leaderboard", "yes", "TournamentDetails", "NotificationLeaderboard")]
    [InlineData("deal", "yes", "Store", "NotificationDeal")]
    [InlineData("rate_us", "yes", "HomeScreen", "NotificationRateus")]
    [InlineData("welcome", "yes", "LoginScreen", null)]
    public void ATapIsRoutedByItsKeyAndTheLoginState(string key, string loginCompleted, string scene, string flag)
    {
        // The tap carries the key that picks the route and the tournament id t3.
        var tap = new Dictionary<string, object> { ["key"] = key, ["tid"] = "t3" };

        // Only LoginCompleted is set here; these runs use no SignedIn key.
        var stage = Stage.Run("NotificationManager", prefs: new Dictionary<string, string> { ["LoginCompleted"] = loginCompleted }, tap: tap);

        Assert.Equal(scene, stage.scene);
        // TID is saved only when the tap opens TournamentDetails; otherwise GetString returns its
        // empty default.
        Assert.Equal(scene == "TournamentDetails" ? "t3" : string.Empty, PlayerPrefs.GetString("TID"));
        if (flag != null)
            Assert.Equal("true", PlayerPrefs.GetString(flag));
    }
}
