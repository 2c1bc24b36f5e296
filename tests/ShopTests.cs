/*
 * Checks the shop end to end. Each test drives the game with text commands through Play.Type,
 * which returns the resulting screen as text, then asserts on that text, on objects from
 * Play.Find, on SaveManager skins and on the Ads PlayerPref. Prices and paid products are set on
 * UnityPurchasing before the purchase command runs. xUnit builds a new instance for every test, so
 * Play.Fresh runs before each one.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class ShopTests
{
    public ShopTests() => Play.Fresh();

    [Fact]
    public void IAPButton_AppearsWithItsPriceBuys_StarterPackGoesOnceItsSkinsAreOwned()
    {
        // The price must be set before Restart so the button label is built from it.
        UnityPurchasing.Prices[Purchaser.s_emoji] = 1.99m;
        var screen = Play.Restart() + Play.Type("wait 0.3");
        Assert.Contains("EmojiButtonPrice text \"$1.99\"", screen);
        Assert.Equal(Vector3.one, Play.Find("EmojiButton").transform.localScale);
        Assert.Contains("scene Purchassing loaded", Play.Type("EmojiButton OnCLic"));

        // These are the same four skins the paid starter pack grants, so owning all of them hides
        // its button.
        foreach (var skin in new[] { "Skin111", "Skin002", "Skin103", "Skin108" })
            SaveManager.UnlockSkin(skin);
        Play.Type("wait 0.1");
        Assert.Null(Play.Find("StarterPackButton"));
    }

    [Fact]
    public void PaidStarterPack_UnlocksItsSkinsRemovesAdsTracksRevenueUnloadsPopup()
    {
        UnityPurchasing.Prices[Purchaser.s_starterPack] = 4.99m;
        // Adding the product to Paid lets the purchase command complete.
        UnityPurchasing.Paid.Add(Purchaser.s_starterPack);
        var screen = Play.Type("StarterPackButton OnCLic", "wait 0.1");

        Assert.All(new[] { "Skin111", "Skin002", "Skin103", "Skin108" }, skin => Assert.True(SaveManager.HasSkin(skin)));
        Assert.Equal(0, PlayerPrefs.GetInt("Ads", 1));
        // The tracked revenue matches the 4.99 price set above.
        Assert.Contains("adjust event ADJUST_EVENT_TOKEN revenue 4.99 USD", screen);
        Assert.Contains("scene Purchassing unloaded", screen);
    }

    [Fact]
    public void EachProduct_UnlocksItsSkinAndRemovesAds_UnknownProductHasNoPrice()
    {
        var skins = new Dictionary<string, string>
        {
            [Purchaser.s_emoji] = "Skin006", [Purchaser.s_ninbee] = "Skin111", [Purchaser.s_ninjaman] = "Skin002",
            [Purchaser.s_ninroid] = "Skin102", [Purchaser.s_nins] = "Skin011", [Purchaser.s_unicorn] = "Skin108",
            [Purchaser.s_roxx] = "Skin017", [Purchaser.s_lalaly] = "Skin117",
        };
        foreach (var product in skins)
        {
            // Ads is reset to 1 on every pass, so each product's own purchase has to clear it.
            PlayerPrefs.SetInt("Ads", 1);
            UnityPurchasing.Paid.Add(product.Key);
            Play.Type("Store BuyProductID " + product.Key, "wait 0.1");
            Assert.True(SaveManager.HasSkin(product.Value), product.Key);
            Assert.Equal(0, PlayerPrefs.GetInt("Ads", 1));
        }
        // An unknown product id shows "-" on its own line instead of a price.
        Assert.Contains("\n-\n", Play.Type("Store GetPricefor com.example.unknown"));
    }

    [Fact]
    public void RestorePurchases_ReplaysPaidProductsOnApplePlatformsOnly()
    {
        UnityPurchasing.Paid.Add(Purchaser.s_emoji);
        // On the default platform, restore is refused and no skin is granted.
        Assert.Contains("Not supported on this platform", Play.Type("RestorePurchases OnClic"));
        Assert.False(SaveManager.HasSkin("Skin006"));

        Application.platform = RuntimePlatform.IPhonePlayer;
        var screen = Play.Type("RestorePurchases OnClic");
        Assert.Contains("PurchaseText text \"RESTAURE_PURCHASE\"", screen);
        Assert.Contains("scene Purchassing unloaded", screen);
        Assert.True(SaveManager.HasSkin("Skin006"));
    }

    [Fact]
    public void PurchasePopup_ShowsPurchassingWithAnimatedDots()
    {
        // Waiting 0.8 seconds lets the dots animate up to three.
        var screen = Play.Type("SceneManager LoadScene Purchassing Additive", "wait 0.8");
        Assert.Contains("PurchaseText text \"PURCHASSING\"", screen);
        Assert.Contains("PurchasePoints text \"...\"", screen);
    }

    [Fact]
    public void StarterPackPopup_OpensCloses_AndBoughtOpensTheCollection()
    {
        Play.Type("StarterPack Open", "wait 0.5");
        Assert.True(Play.Find("StarterPackRoot").activeSelf);
        Assert.Equal(Vector3.one, Play.Find("StarterPackRoot").transform.localScale);

        Play.Type("StarterPack ClosePopup", "wait 0.5");
        Assert.False(Play.Find("StarterPackRoot").activeSelf);
        Assert.False(Play.Find("Root").activeSelf);

        // Root was hidden by ClosePopup, so seeing it active again shows that OnPackBought opened
        // the collection.
        Play.Type("StarterPack OnPackBought", "wait 0.5");
        Assert.True(Play.Find("Root").activeSelf);
    }
}
