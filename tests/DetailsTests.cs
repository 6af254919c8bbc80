/*
 * Checks the tournament details screen that TournamentDetailCotroller fills for a signed-in
 * player. It covers the title, price, image, time, top score and leaderboard rows for the TID
 * saved on the phone. It also checks that the top score and fee come from that TID even after the
 * home list has run, that the leaderboard dialog opens and closes, and that Play asks for the
 * Gameplay scene.
 */
using Xunit;

public class DetailsTests : Scene
{
    [Fact]
    public void DetailsShowTheTournamentAndItsLeaderboard()
    {
        // NotificationLeaderboard=true is what makes the leaderboard dialog appear on opening,
        // without the Leaderboard button.
        string screen = Stage.Run("TournamentDetailCotroller", prefs: SignedIn("TID=t1", "TopScore=120", "NotificationLeaderboard=true")).Report();

        Assert.Contains("leaderboardDialog: shown", screen);
        Assert.Contains("displayImage: sprite 64x64", screen);
        Assert.Contains("title: \"General Knowledge Cup\"", screen);
        Assert.Contains("price: \"$500\"", screen);
        // Only the prefix is checked, since the remaining time depends on the clock when the test
        // runs.
        Assert.Contains("timeLeft: \"Time Left: 0", screen);
        Assert.Contains("topScore: \"Top Score: 120\"", screen);
        Assert.Contains("rowData[2]: shown", screen);
        // Tournament t1 has three leaderboard entries, so rows 0 to 2 are filled and row 3 is
        // never reported.
        Assert.DoesNotContain("rowData[3]", screen);
        Assert.Contains("name[0]: \"Bo\"", screen);
        Assert.Contains("score[0]: \"120\"", screen);
        Assert.Contains("rank[2]: \"3\"", screen);
    }

    [Fact]
    public void DetailsShowTheTopScoreAndEntryFeeOfTheTournamentOpenedNotOfTheLastListed()
    {
        // The home list runs first and saves TopScore and EntryFees from the tournaments it
        // listed; the details screen must not reuse those values.
        Stage.Run("TournamentAPIController", prefs: SignedIn());
        string screen = Stage.Run("TournamentDetailCotroller", prefs: SignedIn("TID=t2")).Report();

        Assert.Contains("topScore: \"Top Score: 80\"", screen);
        Assert.Contains("playButton: \"Play(5 Coins)\"", screen);
    }

    [Fact]
    public void LeaderboardOpensAndCloses()
    {
        Assert.Contains("leaderboardDialog: shown", Stage.Run("TournamentDetailCotroller", "Leaderboard", SignedIn("TID=t1")).Report());
        // The fourth argument starts the run with leaderboardDialog already shown, so
        // LeaderboardClose has something to hide.
        Assert.DoesNotContain("leaderboardDialog", Stage.Run("TournamentDetailCotroller", "LeaderboardClose", SignedIn("TID=t1"), new[] { "leaderboardDialog" }).Report());
    }

    [Fact]
    public void PlayOpensGameplay()
    {
        Assert.Equal("Gameplay", Stage.Run("TournamentDetailCotroller", "Play", SignedIn("TID=t1")).scene);
    }
}
