/*
 * Checks in-app purchases through OpenIABTest. An unpaid purchase fails without leaving any
 * record. A paid booster is written to a file in the data folder, lets PlayWithBooster start a
 * game and multiplies the game-over score. Without a booster, the booster buttons open their
 * dialogs instead. The rate-us button shows its popup only once.
 */
using System.IO;
using OnePF;
using UnityEngine;
using Xunit;

public class PurchaseTests : Scene
{
    /// <summary>
    /// The file where a successful purchase records its SKU.
    /// </summary>
    static string RecordFile => Path.Combine(Application.persistentDataPath, "MYFILENAME.txt");

    [Fact]
    public void AnUnpaidPurchaseFails()
    {
        // PayNextPurchase has not been called, so this purchase fails.
        string printed = Printed(() => Stage.Run("OpenIABTest", "Booster_2x"));

        Assert.Contains("purchaseFailedEvent: not paid: booster_2x", printed);
        Assert.False(BackController.isPurchased);
        Assert.False(PlayerPrefs.HasKey("Product_ID"));
        Assert.False(File.Exists(RecordFile));
    }

    [Fact]
    public void APaidBoosterLetsPlayWithBoosterStartAndIsAppliedOnGameOver()
    {
        OpenIAB.PayNextPurchase();
        Stage.Run("OpenIABTest", "Booster_3x");

        Assert.Equal("SKU:booster_3x", File.ReadAllText(RecordFile).Trim());
        // With the booster bought, PlayWithBooster goes straight to Gameplay and skips the
        // boosterDialog seen in the test below.
        Assert.Equal("Gameplay", Stage.Run("TournamentDetailCotroller", "PlayWithBooster", SignedIn("TID=t1")).scene);

        string screen = Stage.Run("QuizController", prefs: SignedIn("GameoverTimeLeft=60", "GameoverScore=40", "GameoverTotalScore=130",
            "GameoverRank=2", "GameID=g1", "GameoverImage=http://203.0.113.10:80/images/t1.png")).Report();

        // The 3x booster turns the score of 40 into 120, and the total grows by the 80 added, from
        // 130 to 210.
        Assert.Contains("gameoverScore: \"120\"", screen);
        Assert.Contains("totalScore: \"210\"", screen);
        Assert.Contains("boosterButton: button disabled", screen);
        // Once applied, the booster is used up: Product_ID is empty and the booster button is
        // disabled.
        Assert.Equal(string.Empty, PlayerPrefs.GetString("Product_ID"));
    }

    [Fact]
    public void WithoutABoosterTheBoosterButtonsOpenTheirDialogs()
    {
        Assert.Contains("inAPPDialog: child shown", Stage.Run("QuizController", "ApplyBooster", SignedIn("GameoverTimeLeft=60")).Report());
        Assert.Contains("boosterDialog: shown", Stage.Run("TournamentDetailCotroller", "PlayWithBooster", SignedIn("TID=t1")).Report());
    }

    [Fact]
    public void RateUsShowsThePopupOnceThenTheAlert()
    {
        Assert.Contains("Rating popup", Printed(() => Stage.Run("TournamentAPIController", "RateUS", SignedIn())));
        // The second run shares the test's preferences folder, where the first run recorded that
        // the popup was shown, so this time the alert appears instead.
        Assert.Contains("Alert \"Alert\": The rating popup could not be shown", Printed(() => Stage.Run("TournamentAPIController", "RateUS")));
    }
}
