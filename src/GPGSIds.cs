// The play-games ids of the levels' leaderboards.
public static class GPGSIds
{
    /// <summary>
    /// Each id equals its constant's own name; the five constants cover levels 01 to 05.
    /// </summary>
    public const string leaderboard_level_01 = "leaderboard_level_01";
    public const string leaderboard_level_02 = "leaderboard_level_02";
    public const string leaderboard_level_03 = "leaderboard_level_03";
    public const string leaderboard_level_04 = "leaderboard_level_04";
    public const string leaderboard_level_05 = "leaderboard_level_05";
}
