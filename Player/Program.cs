using System;
using UnityEngine;

/// <summary>
/// Starts the game as the engine would: registers the scenes, loads the Loader's scene, then takes
/// commands from standard input until `quit` or the end of input.
/// </summary>
public static class Program
{
    public static void Register()
    {
        Engine.Reset();
        Engine.RegisterScene("Loader", MenuScenes.Loader);
        Engine.RegisterScene(MenuScenes.Menu, MenuScenes.DroidMenu);
        Engine.RegisterScene(MenuScenes.Hangar, HangarScene.Build);
        Engine.RegisterScene(MenuScenes.Flight, FlightScene.Build);
        Engine.LoadScene("Loader");
    }

    public static void Main()
    {
        Register();
        Commands commands = new Commands();
        string line;
        while ((line = Console.ReadLine()) != null && line.Trim() != "quit")
        {
            if (line.Trim().Length == 0 || line.TrimStart().StartsWith("#")) continue;
            Console.WriteLine("> " + line.Trim());
            try { commands.Run(line); }
            catch (Exception e) { Console.WriteLine("error: " + (e.InnerException ?? e).Message); }
        }
    }
}
