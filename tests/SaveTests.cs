/*
 * Checks the save layer through SaveManager, both through typed commands and direct calls. It
 * covers leaderboard reports, per-level best scores and stars, souls, skins, audio settings, ads
 * and the cloud save and merge. Each test starts from Play.Fresh, and Play.Restart keeps
 * PlayerPrefs, so a test can save, restart and check what the next start loads.
 */
using GooglePlayGames;
using UnityEngine;
using Xunit;

public class SaveTests
{
    public SaveTests() => Play.Fresh();

    [Fact]
    public void Leaderboards_ReportALevelsScoreToItsBoardOnly_ButtonShowsThem()
    {
        // Both levels are reported, but only 03_Forest's report reaches a board: no line for the
        // score of 50 is printed, and the board list shows only leaderboard_level_03.
        var screen = Play.Type("SaveManager ReportToLeaderboard 03_Forest 1200", "SaveManager ReportToLeaderboard 09_Cave 50", "LeaderboardButton OnClic");
        Assert.Contains("leaderboard leaderboard_level_03 reported 1200", screen);
        Assert.DoesNotContain("reported 50", screen);
        Assert.Contains("leaderboards: leaderboard_level_03 1200", screen);
    }

    [Fact]
    public void LevelProgress_BestKeptUnlessForced_LoadedAtTheNextStart()
    {
        // The second save has a higher score but fewer stars, and each is kept at its own best:
        // the score becomes 500 while the stars stay at 2.
        Play.Type("SaveManager Save 02_Hills 2 300", "SaveManager Save 02_Hills 1 500", "SaveManager Save 04_Cave 3 100");
        Assert.Equal(500, SaveManager.GetBestScoreFor("02_Hills"));
        Assert.Equal(2, SaveManager.GetInformation("02_Hills").StarCount);

        // The trailing true forces this save over the better one, so both the score and the stars
        // drop. After the restart the shurikens are 1 star for 02_Hills plus 3 for 04_Cave, which
        // is 4.
        Play.Type("SaveManager Save 02_Hills 1 200 true");
        Play.Restart();
        Assert.Equal(200, SaveManager.GetBestScoreFor("02_Hills"));
        Assert.Equal(4, SaveManager.CurrentShurikenCount());
        Assert.Equal(4, SaveManager.GetLastLevelUnocked());
    }

    [Fact]
    public void Load_SkipsAShortEntryAndKeepsTheGoodOnes()
    {
        // The [03_Forest] entry has no score or stars and is skipped. The two good entries still
        // load, giving 1 star plus 3 stars, which is 4 shurikens.
        PlayerPrefs.SetString("Save", "[01_Bay:10:1] [03_Forest] [02_Hills:20:3] ");
        Play.Restart();
        Assert.Equal(20, SaveManager.GetBestScoreFor("02_Hills"));
        Assert.Equal(4, SaveManager.CurrentShurikenCount());
    }

    [Fact]
    public void Souls_AddedCountedAndSavedToTheCloudWithLevelsAndSkins()
    {
        // 120 souls minus 20 leaves 100. The cloud string holds the levels as [level:score:stars],
        // then the souls between bars, then the skins, each followed by a space.
        Play.Type("SaveManager AddScore 120", "SaveManager AddScore -20", "SaveManager Save 01_Bay 3 50", "SaveManager SaveCloudData");
        Assert.Equal(100, SaveManager.CurrentScoreCount());
        Assert.Equal("[01_Bay:50:3] |100|", CloudSave.Data);

        // Unlocking a skin saves to the cloud again, which now adds Skin000, owned from the start,
        // and Skin005.
        SaveManager.UnlockSkin("Skin005");
        Assert.Equal("[01_Bay:50:3] |100|Skin000 Skin005 ", CloudSave.Data);
    }

    [Fact]
    public void CloudMerge_KeepsTheBestOfBothLevels_MostSouls_AllSkins()
    {
        // The local 01_Bay has a score of 100 with 2 stars against the cloud's 50 with 3. The
        // merge keeps the higher of each, 100 and 3, and adds 02_Hills, which only the cloud has.
        // For souls it keeps 200, the most of 120, 200 and 10.
        SaveManager.Save("01_Bay", 2, 100);
        SaveManager.AddScore(120);
        Play.Type("SaveManager MergeCloudLevelData [01_Bay:50:3] [02_Hills:70:1] ", "SaveManager MergeScore 200",
            "SaveManager MergeScore 10", "SaveManager MergeSkin Skin005 Skin000");

        Assert.Equal(100, SaveManager.GetBestScoreFor("01_Bay"));
        Assert.Equal(3, SaveManager.GetInformation("01_Bay").StarCount);
        Assert.Equal(70, SaveManager.GetBestScoreFor("02_Hills"));
        Assert.Equal(200, SaveManager.CurrentScoreCount());
        Assert.Equal("Skin000 Skin005 ", PlayerPrefs.GetString("SkinCollection"));
    }

    [Fact]
    public void AudioSettings_SavedAndAppliedToTheirBusesAtTheNextStart()
    {
        // Muting music saves the preference and mutes the music bus at once. The restart then
        // applies both saved settings to their buses.
        Assert.Contains("bus bus:/MUSIC muted", Play.Type("SaveManager SaveSoundPreference true", "SaveManager SaveMusicPreference false"));
        var screen = Play.Restart();
        Assert.Contains("bus bus:/SOUND_DESIGN playing", screen);
        Assert.Contains("bus bus:/MUSIC muted", screen);
    }

    [Fact]
    public void AdsShownOnlyOnceRatedAndUntilRemoved()
    {
        // Ads start off on a fresh save, are turned on by rating and are turned off again by
        // RemoveAds.
        Assert.False(SaveManager.HasAds());
        SaveManager.SetRate();
        Assert.True(SaveManager.HasRated());
        Assert.True(SaveManager.HasAds());
        SaveManager.RemoveAds();
        Assert.False(SaveManager.HasAds());
    }
}
