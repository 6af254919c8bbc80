/*
 * Checks the home screen that TournamentAPIController fills from the game server. The All tab
 * holds up to four bars, each with its title, price, time and top score, and the Playing tab works
 * the same way. Opening an active tournament saves its details and requests the TournamentDetails
 * scene, while an inactive one shows NotActive. The tests also check that the loading overlay is
 * hidden when the network fails and that the dialog buttons close their dialogs. Preference flags
 * such as NotificationRateus switch on the matching dialogs when the screen opens.
 */
using UnityEngine;
using Xunit;

public class HomeTests : Scene
{
    [Fact]
    public void AllTabFillsAtMostFourBarsFromTheServer()
    {
        // NotificationRateus=true is the flag that makes the rateUs dialog show when the screen
        // opens.
        string screen = Stage.Run("TournamentAPIController", prefs: SignedIn("NotificationRateus=true")).Report();

        Assert.Contains("rateUs: shown", screen);
        Assert.Contains("allBar[0]: shown, named t1", screen);
        Assert.Contains("allProductImage[0]: sprite 64x64", screen);
        Assert.Contains("allTitle[0]: \"General Knowledge Cup\"", screen);
        Assert.Contains("allPrice[1]: \"$300\"", screen);
        Assert.Contains("allTime[0]: \"Time Left: 0", screen);
        // Times over a day stay in hours, as in 30h, and are not turned into days.
        Assert.Contains("allTime[3]: \"Time Left: 30h:", screen);
        Assert.Contains("allScore[0]: \"Top Score: 120\"", screen);
        // Six tournaments are active; the home screen shows four.
        Assert.Contains("allBar[3]: shown", screen);
        Assert.DoesNotContain("allBar[4]", screen);
        // Filling the list leaves EntryFees at 2 and TopScore at "40", values taken from the
        // tournaments it listed. This is why the details screen must read its own TID's values.
        Assert.Equal(2, PlayerPrefs.GetInt("EntryFees"));
        Assert.Equal("40", PlayerPrefs.GetString("TopScore"));
    }

    [Fact]
    public void ATournamentThatNobodyPlayedShowsTopScoreZero()
    {
        string screen = Stage.Run("TournamentAPIController", prefs: SignedIn()).Report();

        Assert.Contains("allTitle[2]: \"History Hour\"", screen);
        // A tournament with no scores shows 0, not an empty text.
        Assert.Contains("allScore[2]: \"Top Score: 0\"", screen);
    }

    [Fact]
    public void PlayingTabShowsThePlayingTournaments()
    {
        string screen = Stage.Run("TournamentAPIController", "ShowAPI2", SignedIn()).Report();

        Assert.Contains("playingAll: shown", screen);
        Assert.Contains("playingTitle[1]: \"History Hour\"", screen);
        Assert.Contains("playingBar[3]: shown, named t6", screen);
        Assert.DoesNotContain("playingBar[4]", screen);
    }

    [Fact]
    public void OpeningAnActiveTournamentSavesItsDetailsAndOpensThem()
    {
        // TID=t2 chooses the tournament to check; the details are saved as strings, so even the
        // board count reads as "2".
        var stage = Stage.Run("TournamentAPIController", "CheckActiveORNot", SignedIn("TID=t2"));

        Assert.Equal("TournamentDetails", stage.scene);
        Assert.Equal("Science Sprint", PlayerPrefs.GetString("TTitle"));
        Assert.Equal("$300", PlayerPrefs.GetString("TPrice"));
        Assert.Equal("2", PlayerPrefs.GetString("TBoardCount"));
    }

    [Fact]
    public void WithoutNetworkTheLoadingOverlayIsHidden()
    {
        // Offline points GAME_SERVER at a port where nothing answers. Both tabs must still hide
        // their overlay once the request fails.
        Assert.DoesNotContain("loading", Offline(() => Stage.Run("TournamentAPIController", prefs: SignedIn())).Report());
        Assert.DoesNotContain("loading", Offline(() => Stage.Run("TournamentAPIController", "ShowAPI2", SignedIn())).Report());
    }

    [Fact]
    public void OpeningATournamentThatIsNotActiveShowsNotActive()
    {
        var stage = Stage.Run("TournamentAPIController", "CheckActiveORNot", SignedIn("TID=t7"));

        // No scene is requested for an inactive tournament; the player stays on the home screen.
        Assert.Null(stage.scene);
        Assert.Contains("NotActive: shown, child shown", stage.Report());
    }

    [Theory]
    [InlineData("NotEnoughCoins", "notEnoughCoins")]
    [InlineData("ActiveBooster", "activeBooster")]
    [InlineData("NoTimeLeft", "noTimeLeft")]
    public void DialogButtonsCloseTheirDialogs(string method, string dialog)
    {
        // The run starts with the named dialog shown, so its absence afterwards shows the button
        // hid it.
        string screen = Stage.Run("TournamentAPIController", method, SignedIn(), new[] { dialog }).Report();

        Assert.DoesNotContain(dialog + ":", screen);
    }
}
