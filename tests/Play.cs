using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game as the console start does, types commands into it and returns what they printed.
/// </summary>
static class Play
{
    /// <summary>A first start, from an empty PlayerPrefs and a store with nothing paid.</summary>
    public static string Fresh(float aspect = 9f / 16)
    {
        PlayerPrefs.DeleteAll();
        UnityPurchasing.Paid.Clear();
        UnityPurchasing.Prices.Clear();
        SaveManager.LoadSkin();
        return Restart(aspect);
    }

    /// <summary>The next start of the program, with what the last one saved.</summary>
    public static string Restart(float aspect = 9f / 16)
    {
        EngineHost.Reset();
        // The game keeps its store connection in statics, which a new start of the program clears.
        foreach (var field in new[] { "m_StoreController", "m_StoreExtensionProvider" })
            typeof(Purchaser).GetField(field, BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        return Printed(() => Menu.Start(aspect));
    }

    public static string Type(params string[] commands) => Printed(() => Array.ForEach(commands, Menu.Execute));

    public static GameObject Find(string name) => EngineHost.Find(name);

    public static T Get<T>(string name) => EngineHost.Find(name).GetComponent<T>();

    static string Printed(Action action)
    {
        var console = Console.Out;
        var screen = new StringWriter();
        Console.SetOut(screen);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(console);
        }
        return screen.ToString();
    }
}
