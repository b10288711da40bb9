/*
 * Creates the flight scene's objects by path and sets them onto FlightManager and FlightControls.
 * Build first makes the animator, UI manager and GUI camera, then the sticks, the jet with its
 * physics and controls, and the camera that chases it. It then fills the HUD texts, bars and
 * distance graph, the mission-achieved screen and the settings dialog. FlightManager and
 * FlightControls are set to point at each other and share the main camera. N reuses a node that
 * already exists at a path, so repeated paths extend one object.
 */
using UnityEngine;
using static Build;

/// <summary>
/// The flight test scene: what FlightManager, FlightControls and the missions look up, with every
/// button wired to its handler.
/// </summary>
public static class FlightScene
{
    public static void Build()
    {
        Add<Animator>(N(null, "Animator"));
        Add<UIManager>(N(null, "UIManager"));
        Transform gui = N(null, "GUI");
        // The GUI camera carries the shared UI sound sources, and only its Camera goes to
        // FlightManager.
        Transform guiCam = MenuScenes.UICamera("GUICamera");
        Transform flight = N(gui, "FlightGUI");
        Transform top = N(flight, "TopControls"), bottom = N(flight, "BottomControls");
        // The fly stick moves on both axes and the thrust stick only vertically.
        ThumbStick fly = Stick(bottom, "FlyStick", ThumbStick.ConstraintAxis.XY);
        ThumbStick thrust = Stick(bottom, "ThrustStick", ThumbStick.ConstraintAxis.Y);
        N(bottom, "ThrustBack"); N(bottom, "ThumbstickBack");
        // The water sits at y -250, 750 below the jet.
        N(null, "3dRoot/Nighttime Water", 0, -250, 0);
        Light sun = Add<Light>(N(null, "Sun"));

        // The camera starts 3 above and 10 behind the jet at (0,500,0), matching the chase
        // distance set below.
        Transform cam = N(null, "Main Camera", 0, 503, -10);
        Camera mainCam = Add<Camera>(cam);
        Transform jet = N(null, "Jet", 0, 500, 0);
        Rigidbody body = Add<Rigidbody>(jet);
        body.mass = 4;
        Add<BoxCollider>(jet);
        FlightControls controls = Add<FlightControls>(jet);
        FlightManager f = Add<FlightManager>(N(null, "FlightManager"));
        f.Sun = sun;
        f.GUICam = guiCam.camera;
        f.MainCam = mainCam;
        f.MenuScene = MenuScenes.Menu;
        f.HangarScene = MenuScenes.Hangar;
        // Two fresh named materials; the plane tree below is filled with the plain one.
        f.PlaneMaterial = new Material("PlaneMaterial");
        f.PlaneMaterialCamo = new Material("PlaneMaterialCamo");
        f.GuiRoot = flight;
        f.Jet = controls;

        controls.MainCam = mainCam;
        controls.FlightManager = f;
        controls.FlightStick = fly;
        controls.ThrustStick = thrust;
        controls.RocketPrefab = RocketPrefab();
        // The plane tree hangs under the jet so it moves with it, and it has no per-plane
        // rigidbodies because bodies is false.
        f.PlaneSetupRoot = N(jet, "PlaneSetupRoot");
        Planes.Add(f.PlaneSetupRoot, f.PlaneMaterial, false);
        // Every part under every plane's containers is switched off recursively, so the tree
        // starts with nothing shown, wing missiles included.
        foreach (Transform plane in f.PlaneSetupRoot)
            foreach (Transform container in plane)
                foreach (Transform part in container) part.gameObject.SetActiveRecursively(false);
        ChaseCamera chase = Add<ChaseCamera>(cam);
        chase.target = jet;
        chase.distance = 10;

        // The debug readouts start empty under TopControls/Debug.
        f.Altimeter = Text(top, "Debug/Altimeter", string.Empty);
        f.Speed = Text(top, "Debug/Speed", string.Empty);
        f.Roll = Text(top, "Debug/Roll", string.Empty);
        f.Pitch = Text(top, "Debug/Pitch", string.Empty);
        f.Yaw = Text(top, "Debug/Yaw", string.Empty);
        f.Drag = Text(top, "Debug/Drag", string.Empty);
        f.Lift = Text(top, "Debug/Lift", string.Empty);
        f.Fuel = Text(top, "Debug/Fuel", string.Empty);
        f.AoA = Text(top, "Debug/AoA", string.Empty);
        f.RollCo = Text(top, "Debug/RollCo", string.Empty);
        f.PitchCo = Text(top, "Debug/PitchCo", string.Empty);
        f.TargetOutput = Text(top, "MissionText", string.Empty);
        f.Output = Text(top, "TargetText", string.Empty);
        f.DisplaySpeed = Text(top, "Speed", "0  MPH");
        f.DisplayAltitude = Text(top, "Altitude", "0 FT");
        f.DisplayTilt = Text(top, "Tilt", "0°");
        f.RollNeedle = Add<PackedSprite>(N(top, "RollNeedle"));
        f.AltitudePivot = N(top, "AltitudePivot");
        f.ThrustBar = Bar(top, "ThrustBar");
        f.FuelBar = Bar(top, "FuelBar");
        // HudFPS and its text share one node, because N finds the FPS node it just made and Text
        // adds the SpriteText there.
        Add<HudFPS>(N(top, "FPS")).FPSText = Text(top, "FPS", string.Empty);
        f.DistanceRoot = N(bottom, "DistanceBack");
        f.DistanceGraph = Sprite(f.DistanceRoot, "DistanceGraph");
        f.DistanceGoalGraph = Sprite(f.DistanceRoot, "DistanceGoalGraph");
        f.DistanceMarker = Sprite(f.DistanceRoot, "DistanceMarker");
        f.DistanceGoalMarker = Sprite(f.DistanceRoot, "DistanceGoalMarker");
        Text(flight, "TextOutput/Text", "CONTROLS LOCKED");
        Button(flight, "UIPanel/Settings", f, "OptionsBackPushed");

        // The mission-achieved screen hangs from GUI beside FlightGUI.
        Transform done = f.MissionAchieved = N(gui, "MissionAchieved");
        Text(done, "TopTitle/TopUI/Mission", string.Empty);
        Transform back = N(done, "Back");
        // Each graph gets a Fill sprite child, and the stars are Star1 to Star3.
        foreach (string g in new[] { "LiftGraph", "DragGraph", "ThrustGraph", "WeightGraph" }) Sprite(back, g + "/Fill");
        for (int s = 1; s <= 3; s++) Sprite(back, "Star" + s);
        Text(back, "Score", string.Empty);
        Text(back, "MissionDescription", string.Empty);
        // Save aircraft is a panel with its own text and an inner button of the same name, which
        // carries the handler.
        f.SaveAircraftButton = N(back, "SaveAircraft");
        Add<UIPanel>(f.SaveAircraftButton);
        Text(f.SaveAircraftButton, "Text", "SAVE AIRCRAFT");
        Button(f.SaveAircraftButton, "SaveAircraftButton", f, "SaveAirCraft");
        Add<UIPanel>(N(back, "FreeFlyButton"));
        Button(back, "FreeFlyButton/FreeFlyButton", f, "FreeFly");
        Button(back, "NextMission", f, "NextMission");
        Button(back, "Replay", f, "Replay");
        Button(back, "BackButton", f, "BackButton");
        Button(back, "Share", f, "Share");

        // With about false, there is no About button or page. The four toggle icons Settings made
        // are found again by the same paths for FlightManager.
        Transform settings = f.SettingsPanel = Settings(gui, f, false);
        Transform options = N(settings, "MainPanel/OptionsPanel");
        f.FxOn = N(options, "FxOn"); f.FxOff = N(options, "FxOff");
        f.MusicOn = N(options, "MusicOn"); f.MusicOff = N(options, "MusicOff");
        // ToMissions and the back button are added on top of the shared dialog.
        Button(options, "ToMissions", f, "ToMissions");
        Button(settings, "TopPanel/BackButton", f, "ReturnToSim");
        // The loading panel is the Text's parent, the LoadingPanel node itself.
        f.LoadingPanel = Text(gui, "LoadingPanel/Text", "LOADING").transform.parent;
        // The emitter is added after MakePrefab, on the same transform that Prefab returns.
        f.SmokePrefab = Prefab(N(null, "Smoke"));
        Add<ParticleEmitter>(f.SmokePrefab);
    }

    /// <summary>
    /// Each stick has an interactive panel and a ThumbStick on the same object; Commands' stick
    /// command looks up that panel.
    /// </summary>
    static ThumbStick Stick(Transform bottom, string name, ThumbStick.ConstraintAxis axis)
    {
        Transform t = N(bottom, name);
        Add<UIInteractivePanel>(t);
        ThumbStick stick = Add<ThumbStick>(t);
        stick.UseAxis = axis;
        stick.Radius = 50;
        return stick;
    }

    static Transform Bar(Transform parent, string name)
    {
        Transform t = N(parent, name);
        // Each bar gets its own material named after it, so the bars can be coloured separately.
        Add<MeshRenderer>(t).material = new Material(name);
        return t;
    }

    /// <summary>
    /// The rocket is a rigidbody with a particle Trail child, made into a prefab and handed to
    /// FlightControls.
    /// </summary>
    static Transform RocketPrefab()
    {
        Transform rocket = N(null, "Rocket");
        Add<Rigidbody>(rocket);
        Add<Rocket>(rocket);
        Add<ParticleEmitter>(N(rocket, "Trail"));
        return Prefab(rocket);
    }
}
