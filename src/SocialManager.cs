/*
 * A lazily created shared instance passes SaveManager's concatenated data to CloudSave.Save and
 * opens the platform's leaderboard interface.
 */
using GooglePlayGames;
using UnityEngine;

public class SocialManager
{
    static SocialManager s_instance;

    public static SocialManager Instance
    {
        get
        {
            if (s_instance == null)
                s_instance = new SocialManager();
            return s_instance;
        }
    }

    public void SaveDataToCloud()
    {
        CloudSave.Save(SaveManager.GetConcatensData());
    }

    /// <summary>
    /// -1 shows every board.
    /// </summary>
    public void ShowLeaderboard(int level)
    {
        Social.ShowLeaderboardUI();
    }
}
