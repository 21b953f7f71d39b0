/*
 * Tests drive the store screen through a booted program, clicking named buttons and then checking
 * labels, saved fields, the log and the billing inventory. xUnit builds a new instance per test,
 * so each test starts from a fresh boot with the store open. The billing manager's paid flag
 * decides whether a purchase goes through. A paid purchase must leave the inventory empty, credit
 * the save, show a popup and be reported, while Restart checks that the credited values persist.
 */
using UnityEngine;
using Xunit;

public class StoreTests : GameTest
{
    /// <summary>
    /// Expression-bodied, so the lookup runs again on every access.
    /// </summary>
    static StoreRoot Store => Find<StoreRoot>();

    static AndroidInAppPurchaseManager Billing => AndroidInAppPurchaseManager.Instance;

    public StoreTests()
    {
        Program.Boot();
        Program.Click("StoreRoot.Open");
    }

    [Fact]
    public void OpenShowsTextsPricesAndKeysAndCloseHidesItWithTheButtonSound()
    {
        Assert.Equal(("Shield", "10 keys", "Watch an ad for 1 key"), (Label("ShieldText"), Label("Key10Text"), Label("AdsKeyText")));
        Assert.Equal(("₩1,000", "₩3,000", "₩10,000"), (Label("ShieldPrice"), Label("Key40Price"), Label("Key150Price")));
        Assert.Equal("x5", Label("KeyLabel"));

        Program.Click("StoreRoot.Close");
        Assert.False(Store.gameObject.activeSelf);
        Assert.Contains("PlayOneShot button", Log);

        // Reopening must re-read these saved fields, which turns the shield row into a disabled
        // "complete" state.
        Save.shield = true;
        Save.shieldLevel = 3;
        Program.Click("StoreRoot.Open");
        Assert.Equal("Shield complete", Label("ShieldText"));
        UIButton shieldButton = Named("ShieldButton").GetComponent<UIButton>();
        Assert.Equal((false, UIButtonColor.State.Disabled), (shieldButton.enabled, shieldButton.state));
    }

    [Fact]
    public void AnUnpaidPurchaseFailsWithMessage3()
    {
        Program.Click("StoreRoot.BuyKey10");

        Assert.Equal("The purchase failed.", Label("MsgPopup"));
        // Keys stay at the starting 5 and no money is recorded.
        Assert.Equal((5, 0), (Save.keyCount, Save.purchasedMoney));
    }

    [Theory]
    [InlineData("StoreRoot.BuyKey40", 45, 0, 3000)]
    [InlineData("StoreRoot.BuyShieldBtn", 5, 1, 1000)]
    public void APaidPurchaseIsValidatedThenGivenSavedAndReported(string click, int keys, int shieldLevel, int money)
    {
        Billing.paid = true;
        Program.Click(click);

        // An empty inventory shows the purchase was consumed.
        Assert.Empty(Billing.Inventory.Purchases);
        Assert.Equal((keys, shieldLevel, money), (Save.keyCount, Save.shieldLevel, Save.purchasedMoney));
        Assert.Equal("Purchase complete.", Label("MsgPopup"));
        Assert.Contains("HZBannerAd.Hide()", Log);
        Assert.Contains("Adbrix.buy(lupinturn_", Log);
        Restart();
        Assert.Equal((keys, money), (Save.keyCount, Save.purchasedMoney));
    }

    [Fact]
    public void WhileBuyingCloseAndOtherPurchasesAreRefused()
    {
        Billing.paid = true;
        // Only the first purchase lands (5 + 10 = 15 keys, 1000 money); the second buy and the
        // close made while it is pending are refused.
        Store.BuyKey10();
        Store.BuyKey150();
        Store.Close();
        Host.Run(1);

        Assert.True(Store.gameObject.activeSelf);
        Assert.Equal((15, 1000), (Save.keyCount, Save.purchasedMoney));
        Assert.Contains("(Clone): +10", Log);
    }

    [Fact]
    public void AValidationRequestWithNoServerShowsMessage3()
    {
        // With the server stopped, validation fails and nothing is credited.
        GameServer.Stop();
        Billing.paid = true;
        Program.Click("StoreRoot.BuyKey10");

        Assert.Equal("The purchase failed.", Label("MsgPopup"));
        Assert.Equal(5, Save.keyCount);
    }

    [Theory]
    [InlineData(0)]
    [InlineData(2)]
    public void RestoreConsumesAndValidatesEachOwnedPurchaseInTurn(int owned)
    {
        Billing.paid = true;
        Program.Click("StoreRoot.Close");
        for (int i = 1; i <= owned; i++) Billing.Purchase("lupinturn_key_" + i);
        Host.Run(0.1f);
        Assert.Equal(owned, Billing.Inventory.Purchases.Count);

        Program.Click("StoreRoot.Open");
        Program.Click("StoreRoot.RestorePurchase");
        Assert.Empty(Billing.Inventory.Purchases);
        Assert.Equal(owned, Store.checkRestoreCount);
        // Counts one validation response per owned purchase.
        Assert.Equal(owned, Count("www.text = {\"returnvalue\":0}"));
        Assert.Contains("MsgPopup: Purchases restored.", Log);
    }

    [Fact]
    public void AFetchedAdGivesAKeyAndAFailedAdShowsMessage101()
    {
        // The first ad raises keys from 5 to 6, and the save file on disk holds 6.
        Program.Click("StoreRoot.AdsShow");
        Assert.Equal(6, Save.keyCount);
        Assert.Contains("(Clone): +1", Log);
        Assert.Contains("\"_keyCount\":6", System.IO.File.ReadAllText(System.IO.Path.Combine(Application.persistentDataPath, "UserSaveData")));

        Program.Click("StoreRoot.AdsShow");
        Assert.Contains("HZVideoAd Not Available", Log);
        Assert.Equal(6, Save.keyCount);

        // Calling Show directly with no ad fetched shows the no-ad popup after one update.
        Heyzap.HZVideoAd.Show();
        Host.Run(0.1f);
        Assert.Equal("No ad is available now.", Label("MsgPopup"));
    }
}
