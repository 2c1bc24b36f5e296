using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Xunit;

public class CollectionTests
{
    public CollectionTests() => Play.Fresh();

    [Fact]
    public void CollectionButton_ResetsPanelsAndShowsCompletionOfSkinsAndEnemies()
    {
        SaveManager.UnlockSkin("Skin005");
        // The first visit leaves the enemy tab and an enemy's information open before quitting, so
        // the second opening checks that everything goes back to the skin tab with nothing open.
        Play.Type("CollectionButton OnClic", "EnemyTab OnClic", "Enemy01 OnClic", "Collection QuitCollection", "wait 0.5");
        var screen = Play.Type("CollectionButton OnClic", "wait 1");

        Assert.Contains("Collection animator trigger Open", screen);
        // 2 of 5 skins and 1 of 2 enemies, those of the hidden enemy panel too.
        Assert.Contains("CompletionText text \"42\"", screen);
        Assert.True(Play.Find("Root").activeSelf);
        Assert.True(Play.Find("SkinPanel").activeSelf);
        Assert.False(Play.Find("EnemyPanel").activeSelf);
        Assert.False(Play.Find("EnemyInfo").activeSelf);
        Assert.Equal(1, Play.Get<CanvasGroup>("SkinPanel").alpha);
    }

    [Fact]
    public void Back_ClosesTheOpenInformationFirstThenLeaves()
    {
        // The first back press only hides the skin information while Root stays active, and the
        // second press leaves the collection.
        Play.Type("CollectionButton OnClic", "wait 1", "Skin005 OnClic", "Collection OnPreviousPressed", "wait 0.5");
        Assert.False(Play.Find("SkinInfo").activeSelf);
        Assert.True(Play.Find("Root").activeSelf);

        Play.Type("Collection OnPreviousPressed", "wait 0.5");
        Assert.False(Play.Find("Root").activeSelf);
    }

    [Fact]
    public void Tabs_ShowTheClickedPanelAndIgnoreTheSelectedTab()
    {
        // The skin information is open when the tab changes, so the test also checks that
        // switching tabs hides it. A second click on the tab that is already selected must print
        // no sound line.
        Play.Type("CollectionButton OnClic", "Skin005 OnClic", "EnemyTab OnClic");

        Assert.True(Play.Find("EnemyPanel").activeSelf);
        Assert.False(Play.Find("SkinPanel").activeSelf);
        Assert.False(Play.Find("SkinInfo").activeSelf);
        Assert.DoesNotContain("sound", Play.Type("EnemyTab OnClic"));
    }

    [Fact]
    public void SkinList_OwnedFirstEquippedFirst_AndInformationShowsEachState()
    {
        UnityPurchasing.Prices[Purchaser.s_ninjaman] = 0.99m;
        SaveManager.UnlockSkin("Skin005");
        PlayerPrefs.SetString("Skin", "Skin005");
        Play.Type("CollectionButton OnClic");
        var scroll = Play.Find("SkinScroll").transform;
        // Skin005 is owned and equipped, and Skin000 is owned from the start, so they take the
        // first two places in that order.
        Assert.Equal(new[] { "Skin005", "Skin000" }, new[] { scroll.GetChild(0).name, scroll.GetChild(1).name });

        Assert.Contains("SkinInfoButtonText text \"EQUIP\"", Play.Type("Skin000 OnClic"));
        Assert.Contains("SkinInfoButtonText text \"OK\"", Play.Type("Skin007 OnClic"));
        Assert.Contains("SkinInfoButtonText text \"$0.99\"", Play.Type("Skin002 OnClic"));
        var locked = Play.Type("Skin104 OnClic");
        Assert.Contains("SkinInfoButtonText text \"ok\"", locked);
        Assert.Contains("SkinInfoDescription text \"Unlocked after level 3\"", locked);

        SaveManager.AddScore(5000);
        // With no souls Skin007 showed OK. After 5000 souls are added it shows 5000 and the soul
        // icon.
        Assert.Contains("SkinInfoButtonText text \"5000\"", Play.Type("Skin007 OnClic"));
        Assert.True(Play.Find("SkinInfoSoul").activeSelf);
    }

    [Fact]
    public void UnlockWithSouls_DeductsUnlocksEquipsAndCloses()
    {
        SaveManager.AddScore(150);
        var screen = Play.Type("CollectionButton OnClic", "Skin005 OnClic", "SkinInfo OnClic", "wait 2.5");

        // 150 souls at the start and 50 left means Skin005 cost 100.
        Assert.Equal(50, SaveManager.CurrentScoreCount());
        Assert.True(SaveManager.HasSkin("Skin005"));
        Assert.Equal("Skin005", PlayerPrefs.GetString("Skin"));
        Assert.Equal(Color.white, Play.Get<Image>("Skin005").color);
        Assert.Equal(Color.white, Play.Get<Image>("SkinInfoVisual").color);
        Assert.Contains("analytics SKIN_UNLOCKED score=Skin005", screen);
        Assert.Contains("adjust event ADJUST_EVENT_TOKEN", screen);
        Assert.Contains("SkinInfoButtonUnlockFX plays", screen);
        Assert.False(Play.Find("SkinInfo").activeSelf);
    }

    [Fact]
    public void EquipOwnedSkin_PawnShowsItsModelAtTheNextStart()
    {
        SaveManager.UnlockSkin("Skin104");
        Play.Type("CollectionButton OnClic", "Skin104 OnClic", "SkinInfo OnClic", "wait 1");
        Assert.True(Play.Find("Skin104Equipped").activeSelf);
        Assert.False(Play.Find("Skin000Equipped").activeSelf);

        // Restart keeps PlayerPrefs, so the skin equipped here is read at the next start and the
        // pawn shows the Ninjette model instead of the Ninja one.
        Play.Restart();
        Assert.True(Play.Find("NinjetteModel").activeSelf);
        Assert.False(Play.Find("NinjaModel").activeSelf);
    }

    [Fact]
    public void BuySkinWithMoney_UnpaidKeepsItLocked_PaidUnlocksAndRefreshes()
    {
        // The store answers one frame after the purchase starts, hence the wait. With nothing in
        // Paid it declines, and the Purchassing scene is loaded and unloaded again.
        var screen = Play.Type("CollectionButton OnClic", "Skin002 OnClic", "SkinInfo OnClic", "wait 0.5");
        Assert.Contains("scene Purchassing loaded", screen);
        Assert.Contains("scene Purchassing unloaded", screen);
        Assert.False(SaveManager.HasSkin("Skin002"));

        // With the product in Paid, the store calls ProcessPurchase, and the skin must then be
        // owned and drawn in white.
        UnityPurchasing.Paid.Add(Purchaser.s_ninjaman);
        Play.Type("Skin002 OnClic", "SkinInfo OnClic", "wait 0.5");
        Assert.True(SaveManager.HasSkin("Skin002"));
        Assert.Equal(Color.white, Play.Get<Image>("Skin002").color);
    }

    [Fact]
    public void Enemies_LockedByLevel_InformationWithArt_OkCloses()
    {
        var screen = Play.Type("CollectionButton OnClic", "EnemyTab OnClic", "Enemy02 OnClic");
        Assert.Equal(Color.black, Play.Get<Image>("Enemy02").color);
        Assert.Contains("EnemyInfoDescription text \"Unlocked after level 3\"", screen);
        Assert.Equal("Mob_Illus/Mob_02", Play.Get<Image>("EnemyInfoVisual").sprite.name);

        Assert.Contains("EnemyInfoDescription text \"Enemy_01_Desc\"", Play.Type("Enemy01 OnClic"));
        Assert.Equal(Color.white, Play.Get<Image>("EnemyInfoVisual").color);
        Play.Type("EnemyInfo OnClic", "wait 1");
        Assert.False(Play.Find("EnemyInfo").activeSelf);
    }

    [Fact]
    public void EnemyTabShownTwice_OneClickOpensTheInformationOnce()
    {
        var screen = Play.Type("CollectionButton OnClic", "EnemyTab OnClic", "SkinTab OnClic", "EnemyTab OnClic", "Enemy01 OnClic");
        // However many times the tab has been shown, one click must print the information title
        // once.
        Assert.Single(Regex.Matches(screen, "EnemyInfoTitle text"));
    }

    [Fact]
    public void Badge_OnlyForAnAffordableUnlockedSoulSkinNotOwned()
    {
        Assert.Contains("False", Play.Type("Collection HasUnlockableSkin"));
        // 300 souls are enough for Skin005, which costs 100 as the soul-unlock test shows.
        SaveManager.AddScore(300);
        Assert.Contains("True", Play.Type("Collection HasUnlockableSkin"));
        // Left: Skin007 too dear, Skin104 behind level 3, Skin002 for money.
        SaveManager.UnlockSkin("Skin005");
        Assert.Contains("False", Play.Type("Collection HasUnlockableSkin"));
    }

    [Fact]
    public void RefreshList_RebuildsTheSkinListOnlyOutsidePlayMode()
    {
        Play.Type("CollectionButton OnClic");
        // A sixth skin visual, Skin200, is put under the scroll after the list was built.
        new GameObject("Skin200").AddComponent<NinjaVisualUI>().transform.parent = Play.Find("SkinScroll").transform;
        var panel = Play.Get<CollectionNinjaPanel>("SkinPanel");
        panel.RefreshList = true;
        Play.Type("wait 0.1");
        // While playing, the RefreshList request does not rebuild the list, so it keeps its 5
        // visuals.
        Assert.Equal(5, panel.Visuals.Count);

        // Only now is the game treated as outside play mode. On the next frame the list is rebuilt
        // to take in Skin200, and RefreshList is cleared.
        Application.isPlaying = false;
        Play.Type("wait 0.1");
        Assert.Equal("Skin200", panel.Visuals.Last().name);
        Assert.False(panel.RefreshList);
    }
}
