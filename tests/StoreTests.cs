/*
 * Checks the store screen: the coin balance, the coin and booster prices, and the deal dialog that
 * only a NotificationDeal flag opens.
 */
using Xunit;

public class StoreTests : Scene
{
    [Fact]
    public void StoreShowsPricesWithoutTheLastCoinItem()
    {
        string screen = Stage.Run("StoreController", prefs: SignedIn("Coins=120")).Report();

        Assert.Contains("coins: \"120\"", screen);
        Assert.Contains("coinsTitle[4]: \"1000 Coins\"", screen);
        Assert.Contains("coinsCost[4]: \"$25.0\"", screen);
        // Only five coin items are shown, indexes 0 to 4; the last coin item is left out.
        Assert.DoesNotContain("coinsTitle[5]", screen);
        Assert.Contains("boosterTitle[2]: \"5X Booster\"", screen);
        Assert.Contains("boosterCost[0]: \"$1.0\"", screen);
        // Without NotificationDeal, the offer dialog is never shown.
        Assert.DoesNotContain("offerDialog", screen);
    }

    [Fact]
    public void StoreOpensTheDealANotificationAskedFor()
    {
        Assert.Contains("offerDialog: shown", Stage.Run("StoreController", prefs: SignedIn("NotificationDeal=true")).Report());
    }
}
