/*
 * Static store for player progress kept in PlayerPrefs: per-level best score and stars as a
 * bracketed text string, a souls total, a space-separated skin list, and flags for ads, rating and
 * audio. Level data is cached in a dictionary that Load fills from the string and SavePlayerPref
 * writes back. Cloud data arrives through the Merge methods, which keep the higher of the local
 * and remote values. Skin unlocks and score gains also push to the cloud through SocialManager,
 * and the audio preferences mute or unmute FMOD buses.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using FMODUnity;
using FMOD.Studio;
using UnityEngine.SceneManagement;
using GooglePlayGames;

public class SaveManager
{
	/// <summary>
	/// Sum of StarCount over all levels, refreshed by CurrentShurikenCount.
	/// </summary>
	public static int s_ShurikenCount;
    public static int s_ScoreCount;
	public static bool s_SoundEnable;
	public static bool s_musicEnable;

	static Dictionary<string, LevelSaveInformation> m_levelInformations;
    /// <summary>
    /// Star count passed to the latest Save call, whether or not it beat the stored best.
    /// </summary>
    public static int LastLevelShuriken;

    static List<string> m_collectedSkin;

    public static Action<bool> OnLeaderboardAnswer;

    /// <summary>
    /// Stars and score are kept as separate bests unless forceReplace is set: with 2 stars and 100
    /// stored, Save with 3 and 80 gives 3 stars and 100.
    /// </summary>
    public static void Save(string levelName, int starCount, int score, bool forceReplace = false)
	{
		LastLevelShuriken = starCount;

		if (m_levelInformations == null)
			m_levelInformations = new Dictionary<string, LevelSaveInformation>();

		if (m_levelInformations.ContainsKey(levelName))
		{
			if (m_levelInformations[levelName].StarCount < starCount || forceReplace)
				m_levelInformations[levelName].StarCount = starCount;
			if (m_levelInformations[levelName].Score < score || forceReplace)
				m_levelInformations[levelName].Score = score;
		}
		else
		{
			LevelSaveInformation info = new LevelSaveInformation(levelName, score, starCount);
			m_levelInformations.Add(levelName, info);
		}
		
		SavePlayerPref();
	}

	public static bool HasAds()
	{
		// True only while ads have not been removed and the Rate flag has been set.
		return PlayerPrefs.GetInt("Ads", 1) > 0.5f && HasRated();
	}
	public static void RemoveAds()
	{
		Debug.Log("REMOVE ADS");
		PlayerPrefs.SetInt("Ads", 0);
	}
	public static bool HasRated()
	{
		return PlayerPrefs.GetInt("Rate", 0) > 0.5f;
	}
	public static void SetRate()
	{
		PlayerPrefs.SetInt("Rate", 1);
	}

	public static void LoadAudioPreferences()
	{
		try
		{
			// Missing keys default to 1, so sound and music start enabled.
			s_SoundEnable = PlayerPrefs.GetInt("Sound", 1) > 0.5f;
			Bus soundBus = RuntimeManager.GetBus("bus:/SOUND_DESIGN");
			if (soundBus != null)
			{
				soundBus.setMute(!s_SoundEnable);
			}
		}
		catch (BusNotFoundException e)
		{
			// Each bus is handled in its own try, so a missing sound bus still lets the music bus
			// be set.
			Console.WriteLine(e);
		}

		try
		{
			s_musicEnable = PlayerPrefs.GetInt("Music", 1) > 0.5f;
			Bus musicBus = RuntimeManager.GetBus("bus:/MUSIC");
			if (musicBus != null)
			{
				musicBus.setMute(!s_musicEnable);
			}
		}
		catch (BusNotFoundException e)
		{
			Console.WriteLine(e);
		}
	}
	public static void SaveSoundPreference(bool enable)
	{
		s_SoundEnable = enable;
		PlayerPrefs.SetInt("Sound", enable ? 1 : 0);

		try
		{
			Bus soundBus = RuntimeManager.GetBus("bus:/SOUND_DESIGN");
			if (soundBus != null)
			{
				soundBus.setMute(!s_SoundEnable);
			}
		}
		catch (BusNotFoundException e)
		{
			Console.WriteLine(e);
		}
	}
	public static void SaveMusicPreference(bool enable)
	{
		s_musicEnable = enable;
		PlayerPrefs.SetInt("Music", enable ? 1 : 0);

		try
		{
			Bus musicBus = RuntimeManager.GetBus("bus:/MUSIC");
			if (musicBus != null)
			{
				musicBus.setMute(!s_musicEnable);
			}
		}
		catch (BusNotFoundException e)
		{
			Console.WriteLine(e);
		}
	}
	
	public static void ReportToLeaderboard(string LevelName, long value)
    {
        int levelnumber = 0;
        Debug.Log ("REPORT LEADERBOARD /////////////////////////////////////////////");
        // The level number is the first token of the name; if it does not parse, TryParse leaves
        // 0.
        int.TryParse(LevelName.Split(NindashTools.LevelNameSplitters,StringSplitOptions.RemoveEmptyEntries)[0], out levelnumber);
        // D2 pads to two digits, so level 3 gives leaderboard_level_03, which is looked up as a
        // static field on GPGSIds; with no such field, nothing is reported.
        var leaderboardID = "leaderboard_level_"+string.Format("{0:D2}", levelnumber);
        var varID = typeof(GPGSIds).GetField(leaderboardID);
        string gpgsId = string.Empty;
        if (varID != null)
        {         
            gpgsId = (string)varID.GetValue(null);
        }
        else return;

        Debug.Log(levelnumber + " : " + value);
        Social.ReportScore(value, gpgsId, OnLeaderboardAnswer);
    }

    public static void AddScore(int score)
    {
        s_ScoreCount += score;
        PlayerPrefs.SetInt("SoulsCount", s_ScoreCount);
		// Unlike MergeScore, a gain is pushed to the cloud at once.
		SocialManager.Instance.SaveDataToCloud();
	}

    public static void MergeScore(int score)
    {
        // Keeps the larger of the local and cloud totals, so a merge never lowers the souls count.
        s_ScoreCount = Math.Max(s_ScoreCount, score);
        PlayerPrefs.SetInt("SoulsCount", s_ScoreCount);
    }

    static void SavePlayerPref()
	{
		StringBuilder builder = new StringBuilder();

		foreach (var levelInfo in m_levelInformations)
		{
			// Each level is written as [Name:Score:Stars] followed by a space, the format that
			// Load and MergeCloudLevelData parse.
			builder.Append("[");
			builder.Append(levelInfo.Value.Name);
			builder.Append(":");
			builder.Append(levelInfo.Value.Score);
            builder.Append(":");
            builder.Append(levelInfo.Value.StarCount);
            builder.Append("]");
			builder.Append(" ");
		}

		PlayerPrefs.SetString("Save", builder.ToString());
	}

	public static string GetConcatensData()
    {
        // Joins three stores with |: the level string, the souls total and the skin list.
        return PlayerPrefs.GetString("Save") + "|" + PlayerPrefs.GetInt("SoulsCount") + "|" + PlayerPrefs.GetString("SkinCollection");
    }

	public static void SaveCloudData()
	{
        Debug.Log("Cloud SAve");
		SocialManager.Instance.SaveDataToCloud();
	}
	
	public static Dictionary<string, LevelSaveInformation> Load()
	{
		string data = PlayerPrefs.GetString("Save");

		// The cache is reset even when there is no saved data, but then null is returned instead
		// of the empty dictionary.
		m_levelInformations = new Dictionary<string, LevelSaveInformation>();
		if (string.IsNullOrEmpty(data))
			return null;

		var informations = data.Split(' ');
		// The saved string ends with a space, so the last split piece is empty and is not visited.
		for (int i = 0; i < informations.Count() - 1; i++)
		{
			if (string.IsNullOrEmpty(informations[i]))
				continue;

			// Splitting [Lvl:120:3] gives empty, Lvl, 120, 3, empty, so indices 1 to 3 hold the
			// name, score and stars.
			var currentLevelInfo = informations[i].Split(new char[] { '[', ']', ':' });
			if (currentLevelInfo.Length < 4)
				continue;

			var name = currentLevelInfo[1];
			var score = currentLevelInfo[2];
			var starCount = currentLevelInfo[3];

			int starCountParsed = 0;
			int scoreParsed = 0;

			// Unparsable numbers become 0.
			int.TryParse(starCount, out starCountParsed);
			int.TryParse(score, out scoreParsed);

			var newInfo = new LevelSaveInformation(name, scoreParsed, starCountParsed);
			m_levelInformations.Add(name, newInfo);
		}
        
        CurrentShurikenCount ();

        return m_levelInformations;
    }
    
    public static void MergeCloudLevelData(string datas)
    {
        Debug.Log("merge cloud data: " + datas);
        if (string.IsNullOrEmpty(datas)) {
            return;
        }
        
        // Local data is loaded first so that cloud entries are merged into it instead of replacing
        // it.
        if (m_levelInformations == null || m_levelInformations.Count == 0) {
            Load();
        }
        
        var informations = datas.Split(' ');
        for (int i = 0; i < informations.Count() - 1; i++) {
            if (string.IsNullOrEmpty(informations[i]))
                continue;

            var currentLevelInfo = informations[i].Split(new char[] { '[', ']', ':' });
            if (currentLevelInfo.Length < 4)
                continue;

            var name = currentLevelInfo[1];
            var score = currentLevelInfo[2];
            var starCount = currentLevelInfo[3];

            int starCountParsed = 0;
            int scoreParsed = 0;

            int.TryParse(starCount, out starCountParsed);
            int.TryParse(score, out scoreParsed);

            var newInfo = new LevelSaveInformation(name, scoreParsed, starCountParsed);
            Debug.Log("info Parsed");
            if (m_levelInformations.ContainsKey(name)) {
                var localProgress = m_levelInformations[name];
                // Score and stars merge separately: local 100 and 2 with cloud 80 and 3 gives 100
                // and 3.
                m_levelInformations[name].Score = Math.Max(localProgress.Score, scoreParsed);
                m_levelInformations[name].StarCount = Math.Max(localProgress.StarCount, starCountParsed);
            } else {
                m_levelInformations.Add(name, newInfo);
            }
        }

        // Only the level prefs are rewritten; no cloud save follows a merge.
        SavePlayerPref();
    }

    public static int CurrentShurikenCount()
    {
        if (m_levelInformations == null || m_levelInformations.Count == 0) {
            Load ();
        }

        int total = 0;
        foreach (var info in m_levelInformations)
        {
            total += info.Value.StarCount;
        }
        
        // For example, levels with 3, 2 and 1 stars give 6.
        s_ShurikenCount = total;
        return total;
    }

    public static int CurrentScoreCount()
    {
        // Always rereads the prefs, so it reflects writes from AddScore and MergeScore.
        s_ScoreCount = PlayerPrefs.GetInt("SoulsCount");

        return s_ScoreCount;
    }

    public static LevelSaveInformation GetInformation(string sceneName)
	{
		if (m_levelInformations == null)
			Load();

		foreach (var info in m_levelInformations)
		{
			// Linear search by Name; string.Compare here is culture-sensitive and case-sensitive.
			if (string.Compare(info.Value.Name, sceneName) == 0)
			{
				return info.Value;
			}
		}

        return null;
	}

	public static int GetBestScoreFor(string from)
	{
        LevelSaveInformation info = GetInformation(from);
        if (info != null)
        {
            return info.Score;
        }

        // Levels that were never saved score 0.
        return 0;
	}

    public static void UnlockSkin(string skinName)
    {
        // The skin list is loaded lazily on first use.
        if (m_collectedSkin == null)
            LoadSkin();

        if (!HasSkin(skinName))
        {
            var dict = new Dictionary<string, object>();
            dict.Add("score", skinName);
            // The analytics event fires only the first time a skin is unlocked; the prefs write
            // and cloud save run either way.
            UnityEngine.Analytics.Experimental.AnalyticsEvent.Custom("SKIN_UNLOCKED", dict);
            m_collectedSkin.Add(skinName);
        }

        StringBuilder builder = new StringBuilder();

        foreach (var skin in m_collectedSkin)
        {
            builder.Append(skin);
            builder.Append(" ");
        }

        PlayerPrefs.SetString("SkinCollection", builder.ToString());
		SocialManager.Instance.SaveDataToCloud();
    }

    public static void MergeSkin(string datas)
    {
        Debug.Log("merge skin: " + datas);
        if (m_collectedSkin == null)
            LoadSkin();

        StringBuilder builder = new StringBuilder();
        foreach (var skin in m_collectedSkin)
        {
            builder.Append(skin);
            builder.Append(" ");
        }

        // Skins found only in the cloud string are appended after the local ones, so nothing
        // already owned is lost.
        var skins = datas.Split(' ');
        foreach (var skin in skins)
        {
            if (!m_collectedSkin.Contains(skin))
            {
                m_collectedSkin.Add(skin);
                builder.Append(skin);
                builder.Append(" ");
            }
        }

        PlayerPrefs.SetString("SkinCollection", builder.ToString());
    }

    public static void LoadSkin()
    {
        m_collectedSkin = new List<string>();
        // With no saved collection, the player starts with Skin000 alone.
        string data = PlayerPrefs.GetString("SkinCollection", "Skin000");
        var skins = data.Split(' ');

        m_collectedSkin = skins.ToList<string>();
    }

    public static bool HasSkin(string skinName)
    {
        if (m_collectedSkin == null)
            LoadSkin();

        return m_collectedSkin.Contains(skinName);
    }

    public static int GetLastLevelUnocked()
    {
        if (m_levelInformations == null)
            Load();

        int maxLevelNumber = 0;
        foreach (var info in m_levelInformations)
        {
            if (string.IsNullOrEmpty(info.Key))
                continue;

            int levelNumber = 0;
            // Tracks the highest leading number across saved level names; the result is 0 when no
            // level has been saved.
            int.TryParse(info.Key.Split(NindashTools.LevelNameSplitters, StringSplitOptions.RemoveEmptyEntries)[0], out levelNumber);
            maxLevelNumber = Math.Max(maxLevelNumber, levelNumber);
        }

        return maxLevelNumber;
    }

}
