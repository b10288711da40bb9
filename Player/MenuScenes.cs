/*
 * Creates the two menu-side scenes and provides the pieces the hangar and flight builders reuse:
 * the scene names, a UI camera with its sound sources, and the GameData prefab. Loader builds
 * three loading screens, each with a spinner turning about Z, and hands them to the Loader
 * component. DroidMenu builds the main menu under Scaler plus four dialogs: settings, mission
 * select, mission accept and saved aircraft. Slide places each dialog off screen, and every button
 * calls a MenuManager method.
 */
using UnityEngine;
using static Build;

/// <summary>
/// The Loader's scene and the "DroidMenu" scene: what Loader and MenuManager look up, with every
/// button wired to its handler as the editor would.
/// </summary>
public static class MenuScenes
{
    /// <summary>
    /// Scene names each builder uses to point at the other scenes; the menu scene is DroidMenu.
    /// </summary>
    public const string Hangar = "Hangar", Flight = "Flight", Menu = "DroidMenu";

    public static void Loader()
    {
        Transform cam = N(null, "Main Camera");
        Camera c = Add<Camera>(cam);
        Transform retina = N(null, "LoadingRetina"), ipod = N(null, "LoadingIPod"), droid = N(null, "LoadingDroid");
        foreach (Transform screen in new[] { retina, ipod, droid })
            Add<AutoRotater>(N(screen, "Spinner")).RotationAxis = AutoRotater.Axis.Z;
        Loader loader = Add<Loader>(N(null, "Loader"));
        loader.MainCam = c;
        loader.LoadingRetina = retina;
        loader.LoadingIPod = ipod;
        loader.LoadingDroid = droid;
    }

    /// <summary>The GameData prefab, with an empty mission as the editor serializes it.</summary>
    public static Transform GameDataPrefab()
    {
        Transform t = N(null, "GameData");
        GameData data = Add<GameData>(t);
        // Only the three texts are set, and the rest of the mission keeps its defaults.
        data.CurrentMission = new MissionInfo { MissionDescription = string.Empty, MissionTitle = string.Empty, MissionGoal = string.Empty };
        return Prefab(t);
    }

    public static Transform UICamera(string name)
    {
        Transform cam = N(null, name);
        Add<Camera>(cam);
        // Six sound sources hang under the camera, each on a node named after its clip.
        foreach (string s in new[] { "sfx_button_press", "UI_locks_in_place", "sfx_button_press action", "audio_low_ambient_bg", "ring_4", "swoosh_1" })
            Sound(cam, s);
        return cam;
    }

    public static void DroidMenu()
    {
        Add<Animator>(N(null, "Animator"));
        Add<UIManager>(N(null, "UIManager"));
        Transform cam = UICamera("UICamera");
        Transform scaler = N(null, "Scaler");
        MenuManager m = Add<MenuManager>(N(null, "MenuManager"));
        m.UICam = cam.camera;
        m.GameDataPrefab = GameDataPrefab();
        // Slides take 0.6 seconds.
        m.TimeToSlide = 0.6f;
        m.HangarScene = Hangar;
        m.ResultsScene = Flight;

        Transform menu = m.MenuScreen = N(scaler, "MenuScreen");
        Button(menu, "Buttons/Missions", m, "ToMissionFromMenu");
        Button(menu, "Buttons/FreeFly", m, "StartFreeFly");
        Button(menu, "Buttons/Sponsor", m, "AirForcePushed");
        Add<UIPanel>(N(menu, "Buttons/SavedPanel"));
        // The saved-aircraft button sits inside its own panel.
        m.SavedAircraftButton = Button(menu, "Buttons/SavedPanel/SavedAircraft", m, "ToSavedFromMenu").transform;
        m.MainLogo = N(menu, "PlaneLogo");
        m.ZALTERELLogo = N(scaler, "ZALTERELLogo");
        m.SettingsButton = Button(scaler, "SettingsButton", m, "ToSettingsFromMenu").transform;
        Add<UIPanel>(N(scaler, "MainLoadPanel"));
        m.MainLoad = Sprite(scaler, "MainLoadPanel/MainLoad");

        Transform settings = m.SettingsPanel = Settings(scaler, m, true);
        Transform options = N(settings, "MainPanel/OptionsPanel");
        m.FxOn = N(options, "FxOn"); m.FxOff = N(options, "FxOff");
        m.MusicOn = N(options, "MusicOn"); m.MusicOff = N(options, "MusicOff");
        m.BackButton = Button(settings, "TopPanel/BackButton", m, "ToMenuFromSettings");
        // Slide runs after Settings has built MainPanel and TopPanel, so N finds those nodes and
        // only moves them.
        Slide(settings);

        Transform missions = m.MissionScreen = N(scaler, "MissionScreen");
        Button(missions, "TopPanel/BackButton", m, "ToMenuFromMission");
        Button(missions, "TopPanel/Options", m, "ToOptionsFromMissions");
        string[] columns = { "CombatColumn", "ReconColumn", "TransportColumn" };
        // One button per mission is placed from the mission's ID, and each button calls
        // ToAcceptFromMission.
        foreach (MissionInfo info in Missions.All())
        {
            // The level is the ID's number mod 3 plus 1, so an ID of 4 lands on Level2.
            int level = (int)info.ID % 3 + 1;
            // IDs before Combat1 go to the recon column, IDs from Combat1 up to Transport1 to
            // combat, and the rest to transport.
            string column = info.ID < MissionInfo.MissionID.Combat1 ? columns[1] : info.ID < MissionInfo.MissionID.Transport1 ? columns[0] : columns[2];
            Transform b = Button(missions, "MainPanel/" + column + "/Level" + level, m, "ToAcceptFromMission").transform;
            // MissionHolder keeps each mission on its own button.
            Add<MissionHolder>(b).Info = info;
            N(b, "Lock");
            for (int s = 1; s <= 3; s++) Sprite(b, "Star" + s);
            Add<UIPanel>(N(b, "LogoPanel"));
            Text(b, "Score", string.Empty);
            Text(b, "HighScore", "HIGH SCORE");
        }
        Slide(missions);

        Transform accept = m.AcceptMissionScreen = N(scaler, "AcceptMissionScreen");
        foreach (string t in new[] { "MissionName", "MissionDescription", "Level", "Score" }) Text(accept, "MainPanel/" + t, string.Empty);
        foreach (string t in new[] { "ReconLogo", "TransportLogo", "CombatLogo", "Star1", "Star2", "Star3" }) Sprite(accept, "MainPanel/" + t);
        Button(accept, "MainPanel/Accept", m, "AcceptMission");
        Button(accept, "TopPanel/BackButton", m, "ToMissionsFromAccept");
        Button(accept, "TopPanel/Options", m, "ToOptionsFromAccept");
        Slide(accept);

        Transform saved = m.SavedAircraftScreen = N(scaler, "SavedAircraftScreen");
        // Five slots, each a button calling Slot1Pushed to Slot5Pushed with an Icon sprite.
        for (int i = 1; i <= 5; i++) Sprite(Button(saved, "FirstPanel/Slot" + i, m, "Slot" + i + "Pushed").transform, "Icon");
        // FirstPanel gets the same -450 offset that Slide gives MainPanel.
        N(saved, "FirstPanel", 0, -450);
        Transform details = N(saved, "MainPanel");
        foreach (string bar in new[] { "Drag", "Lift", "Weight", "Thrust" }) Sprite(details, bar + "/Fill");
        // The FaceBook button carries a TEXT label reading LOGIN.
        Text(Button(details, "FaceBook", m, "FaceBookPushed").transform, "TEXT", "LOGIN");
        foreach (string t in new[] { "LastScore", "CraftName", "LastMission" }) Text(details, t, string.Empty);
        for (int s = 1; s <= 3; s++) Sprite(details, "Star" + s);
        Button(details, "FreeFly", m, "FreeFly");
        Button(details, "BeatHighscore", m, "BeatHighscore");
        Button(saved, "TopPanel/BackButton", m, "ToMenuFromSaved");
        Button(saved, "TopPanel/Options", m, "ToOptionsFromSaved");
        Slide(saved);

        m.LoadingScreen = N(scaler, "LoadingScreen");
        Sprite(m.LoadingScreen, "Black");
        Text(m.LoadingScreen, "Text", "LOADING");
    }

    /// <summary>A dialog rests off screen: its main panel below and its top bar above, where it
    /// slides in from (the slides are in world units, under the Scaler's scale of 2).</summary>
    static void Slide(Transform dialog)
    {
        // The main panel rests 450 below and the top panel 50 above, with the title a further 50
        // above its panel.
        N(dialog, "MainPanel", 0, -450);
        N(dialog, "TopPanel", 0, 50);
        N(dialog, "TopPanel/Title", 0, 50);
    }
}
