/*
 * Holds one level's saved name, best score and star count; instances compare by Name alone, so
 * sorting orders them by level name.
 */
using System;
using UnityEngine;

public class LevelSaveInformation : IComparable<LevelSaveInformation>
{
    public string Name;
    public int Score;
    public int StarCount;

    public LevelSaveInformation(string name, int score, int starCount)
    {
        Name = name;
        Score = score;
        StarCount = starCount;
    }

    public int CompareTo(LevelSaveInformation other)
    {
        return Name.CompareTo(other.Name);
    }
}
