// Stand-in for the play-games cloud (GooglePlayGames): keeps the last data saved to it, and prints it.
using UnityEngine;

namespace GooglePlayGames
{
    public static class CloudSave
    {
        public static string Data { get; private set; }

        public static void Save(string data)
        {
            Data = data;
            EngineHost.Print("cloud save " + data);
        }
    }
}
