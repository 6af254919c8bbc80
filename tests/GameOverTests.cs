/*
 * Checks the game-over screen that QuizController builds from the Gameover* preferences: score,
 * total, rank, image, the play-again fee from EntryFees and a running countdown.
 */
using Xunit;

public class GameOverTests : Scene
{
    [Fact]
    public void GameOverShowsTheGameAndCountsDown()
    {
        string screen = Stage.Run("QuizController", prefs: SignedIn("GameoverTimeLeft=3600", "GameoverScore=40", "GameoverTotalScore=130",
            "GameoverRank=2", "GameID=g1", "GameoverImage=http://203.0.113.10:80/images/t1.png", "EntryFees=10")).Report();

        Assert.Contains("gameoverScore: \"40\"", screen);
        Assert.Contains("totalScore: \"130\"", screen);
        Assert.Contains("rank: \"2\"", screen);
        Assert.Contains("displayImage: sprite 64x64", screen);
        Assert.Contains("playButton: \"Play Again(10 Coins)\"", screen);
        // The 3600 seconds have started counting down by the time of the report, so the text reads
        // 00h:59m:5x instead of 01h:00m:00s.
        Assert.Contains("timeLeft: \"00h:59m:5", screen);
    }
}
