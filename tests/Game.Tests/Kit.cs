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

/// <summary>Hangar and flight helpers: taps through the tray as a player would, or flies a build.</summary>
public static class Play
{
    public const string Tray = "Scaler/UITray/PartsHolder";

    /// <summary>Taps the tray icon that shows the label in the open tray.</summary>
    public static string TapIcon(Commands c, string label)
    {
        int nth = 0;
        foreach (Transform icon in Kit.Get(Tray).transform)
        {
            nth++;
            if (icon.FindChild("Text").GetComponent<SpriteText>().Text == label && icon.localPosition.y > -300)
                return Kit.Run(c, "tap " + Tray + "/DroidPlanePart(Clone)[" + nth + "]", "wait 0.5");
        }
        throw new System.ArgumentException("no icon " + label);
    }

    /// <summary>Opens a category's tray, taps the part, closes the tray.</summary>
    public static void Choose(Commands c, string button, string label)
    {
        Kit.Run(c, "tap Scaler/PartButtons/" + button, "wait 1");
        TapIcon(c, label);
        Kit.Run(c, "tap Scaler/PartButtons/" + button, "wait 1");
    }

    /// <summary>From the hangar: a whole plane, e.g. Build(c, "FALCON", "A", "A", "A", "A").</summary>
    public static void Build(Commands c, string plane, string body, string wing, string tail, string engine)
    {
        Choose(c, "FuselageButton", plane + " BODY " + body);
        Choose(c, "WingsButton", plane + " WING " + wing);
        Choose(c, "TailButton", plane + " TAIL " + tail);
        Choose(c, "EngineButton", plane + " ENGINE " + engine);
    }

    /// <summary>From a fresh start: the mission's level opened (the level before it given a
    /// star), chosen and accepted, the plane built and flown until the results are shown.</summary>
    public static Commands Mission(MissionInfo.MissionID id, string plane, string body, string wing, string tail, string engine)
    {
        Commands c = Kit.Start();
        int level = (int)id % 3 + 1;
        if (level > 1) Kit.Data.SetScore(id - 1, 1, 1);
        string column = id < MissionInfo.MissionID.Combat1 ? "ReconColumn" : id < MissionInfo.MissionID.Transport1 ? "CombatColumn" : "TransportColumn";
        Kit.Run(c, "tap Scaler/MenuScreen/Buttons/Missions", "wait 1",
            "tap Scaler/MissionScreen/MainPanel/" + column + "/Level" + level, "wait 1",
            "tap Scaler/AcceptMissionScreen/MainPanel/Accept", "wait 2");
        Build(c, plane, body, wing, tail, engine);
        Kit.Run(c, "tap Scaler/FlyButton", "wait 30");
        return c;
    }

    /// <summary>The flight scene loaded straight away for a mission and a build's stats, as the
    /// hangar's Fly leaves them.</summary>
    public static FlightManager Load(MissionInfo.MissionID id, float lift, float consumption)
    {
        Program.Register();
        Commands c = new Commands();
        Engine.LoadScene("Hangar");
        Kit.Run(c, "wait 0.1");
        GameData d = Kit.Data;
        d.FuselagePart = "Hauler/Fuselage/Body1"; d.WingPart = "Hauler/Wings/Wing1";
        d.TailPart = "Hauler/Tails/Tail1"; d.EnginePart = "Hauler/Engines/Engine1";
        d.PlaneWeight = 0.6f; d.PlaneDrag = 0.9f; d.PlaneThrust = 0.5f; d.PlaneLift = lift;
        d.Consumption = consumption; d.CarryingCapacity = 1; d.Handling = 0.5f; d.Stability = 0.5f;
        d.CurrentMission = System.Array.Find(Missions.All(), m => m.ID == id) ?? new MissionInfo { ID = id, MissionGoal = "", MissionTitle = "", MissionDescription = "" };
        Engine.LoadScene("Flight");
        Kit.Run(c, "wait 0.1");
        return Flight;
    }

    public static FlightManager Flight { get { return GameObject.Find("FlightManager").GetComponent<FlightManager>(); } }
    public static HangarManager Hangar { get { return GameObject.Find("HangarManager").GetComponent<HangarManager>(); } }
    public static string Result { get { return Kit.Text("GUI/MissionAchieved/TopTitle/TopUI/Mission"); } }
    public static string Message { get { return Kit.Text("GUI/MissionAchieved/Back/MissionDescription"); } }
}
