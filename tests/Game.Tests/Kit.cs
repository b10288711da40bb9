using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game through the Player and plays typed commands, as a player would.
/// </summary>
public static class Kit
{
    public static Commands Start()
    {
        Program.Register();
        Commands c = new Commands();
        Run(c, "wait 3");
        return c;
    }

    /// <summary>Runs the commands and returns what the game printed.</summary>
    public static string Run(Commands c, params string[] lines)
    {
        TextWriter old = Console.Out;
        StringWriter w = new StringWriter();
        Console.SetOut(w);
        try { foreach (string l in lines) c.Run(l); }
        finally { Console.SetOut(old); }
        return w.ToString();
    }

    public static GameObject Get(string path)
    {
        GameObject go = Engine.Find(path);
        Assert.True(go != null, "no object at " + path);
        return go;
    }

    public static string Text(string path) { return Get(path).GetComponent<SpriteText>().Text; }
    public static bool Active(string path) { return Get(path).active; }
    public static bool Enabled(string path) { return Get(path).GetComponent<UIButton>().controlIsEnabled; }
    public static GameData Data { get { return GameObject.Find("GameData").GetComponent<GameData>(); } }
}
