/*
 * Builds planes in the hangar through typed commands and the Play helpers, then checks which parts
 * are active under ArtRoot3D, what the part trays and stat bars show, and what Kit.Data records.
 * Most tests enter through FreeFlyHangar, which opens the hangar in free-fly mode from the menu.
 * One test arrives through a combat mission instead, to see the goal, the tutorial and a rebuilt
 * plane. ShownIcons judges a tray icon visible by its height, so tray checks count icons rather
 * than read them by name. Stat bars are read as x scales, where a full stat of 1 gives 14.
 */
using UnityEngine;
using Xunit;

/// <summary>Building a plane in the hangar, from the menu through the Player's typed commands.</summary>
public class HangarTests
{
    /// <summary>
    /// The trailing '/' lets a button name be appended directly.
    /// </summary>
    const string Buttons = "Scaler/PartButtons/";

    static Commands FreeFlyHangar()
    {
        // Kit.Start begins a fresh session in the menu, and the two-second wait lets the hangar
        // finish loading.
        Commands c = Kit.Start();
        Kit.Run(c, "tap Scaler/MenuScreen/Buttons/FreeFly", "wait 2");
        return c;
    }

    static int ShownIcons()
    {
        // An icon counts as shown while its local y is above -300, so icons at -300 or lower are
        // taken as hidden. The loop walks the tray's children, and the Transform enumerator leaves
        // out any that test false.
        int n = 0;
        foreach (Transform icon in Kit.Get(Play.Tray).transform) if (icon.localPosition.y > -300) n++;
        return n;
    }

    [Fact]
    public void ArrivingShowsTheGoalAndTheTutorialOrRebuildsTheSavedPlane()
    {
        Commands c = Kit.Start();
        // Accepting the first combat level brings up the hangar with the goal and the first
        // tutorial, but no fly button, since no plane is built yet.
        Kit.Run(c, "tap Scaler/MenuScreen/Buttons/Missions", "wait 1", "tap Scaler/MissionScreen/MainPanel/CombatColumn/Level1", "wait 1",
            "tap Scaler/AcceptMissionScreen/MainPanel/Accept", "wait 2");
        Assert.Equal("REACH 1400 MPH", Kit.Text("Scaler/MissionGoal"));
        Assert.True(Kit.Active("Scaler/Tutorial1"));
        Assert.False(Kit.Active("Scaler/FlyButton"));

        // The build letters run body, wing, tail, engine, so A, B, A, B gives Wing2 and Engine2.
        // Reopening the same mission must rebuild that plane with no fuzzball markers, no tutorial
        // and an enabled fly button.
        Play.Build(c, "HAULER", "A", "B", "A", "B");
        Kit.Run(c, "tap Scaler/NavPanel/ToMissions", "wait 3", "tap Scaler/MissionScreen/MainPanel/CombatColumn/Level1", "wait 1",
            "tap Scaler/AcceptMissionScreen/MainPanel/Accept", "wait 2");
        Assert.True(Kit.Active("ArtRoot3D/Hauler/Wings/Wing2") && Kit.Active("ArtRoot3D/Hauler/Engines/Engine2"));
        Assert.False(Kit.Active("ArtRoot3D/Hauler/Wings/Wing1"));
        Assert.False(Kit.Active("Scaler/PartButtons/FuselageFuzzball") || Kit.Active("Scaler/PartButtons/TailFuzzball"));
        Assert.False(Kit.Active("Scaler/Tutorial1"));
        Assert.True(Kit.Enabled("Scaler/FlyButton") && Kit.Active("Scaler/FlyButton"));
    }

    [Fact]
    public void EachTrayListsItsPartsAndATapSwapsThePartInTwoFramesLater()
    {
        Commands c = FreeFlyHangar();
        Kit.Run(c, "tap " + Buttons + "FuselageButton", "wait 1");
        Assert.Equal(4, ShownIcons());
        // Right after the tap the new body is not active yet. It turns on within a further 0.04
        // seconds, and the tapped icon gets its PlanePartActive marker.
        Kit.Run(c, "tap " + Play.Tray + "/DroidPlanePart(Clone)[3]");
        Assert.False(Kit.Active("ArtRoot3D/Hauler/Fuselage/Body1"));
        Kit.Run(c, "wait 0.04");
        Assert.True(Kit.Active("ArtRoot3D/Hauler/Fuselage/Body1"));
        Assert.True(Kit.Active(Play.Tray + "/DroidPlanePart(Clone)[3]/PlanePartActive"));
        Kit.Run(c, "wait 0.5");
        // The bar's x scale is 14 times the stat: a weight of 0.35 gives 4.9, checked to three
        // decimals.
        Assert.Equal(14 * 0.35f, Kit.Get("Scaler/PartsGraph/Weight/PosFill").transform.localScale.x, 3);
        Assert.Equal("CARRYING CAPACITY", Kit.Text("Scaler/ExtraGraph/CARRYING CAPACITY/Text"));
        // Tapping the open tray's button again closes it, leaving no icon above -300.
        Kit.Run(c, "tap " + Buttons + "FuselageButton", "wait 1");
        Assert.Equal(0, ShownIcons());

        Play.Choose(c, "WingsButton", "HAULER WING A");
        Play.Choose(c, "TailButton", "HAULER TAIL B");
        // The fly button waits for the fourth part: it is still hidden after the wing and tail,
        // and appears once an engine is chosen.
        Assert.False(Kit.Active("Scaler/FlyButton"));
        Play.Choose(c, "EngineButton", "HAULER ENGINE A");
        Assert.True(Kit.Active("Scaler/FlyButton"));
        // Thrust of 0.4 gives a bar of 14 × 0.4 = 5.6.
        Assert.Equal(14 * 0.4f, Kit.Get("Scaler/PartsGraph/Thrust/Fill").transform.localScale.x, 3);

        // The tail tray holds two icons and relabels the extra graph STABILITY. After the tap,
        // Tail2's wireframe alpha must be at least 0.5.
        Kit.Run(c, "tap " + Buttons + "TailButton", "wait 1");
        Assert.Equal(2, ShownIcons());
        Assert.Equal("STABILITY", Kit.Text("Scaler/ExtraGraph/STABILITY/Text"));
        Play.TapIcon(c, "HAULER TAIL B");
        Assert.True(Kit.Active("ArtRoot3D/Hauler/Tails/Tail2"));
        Assert.False(Kit.Get("ArtRoot3D/Hauler/Tails/Tail2").GetComponent<WireFrameLineRenderer>().LineColor.a < 0.5f);
        Kit.Run(c, "tap " + Buttons + "TailButton", "wait 1");

        // Choosing a Falcon body drops every Hauler part and clears the wing choice to empty, so
        // the fly button hides until the build is complete again.
        Play.Choose(c, "FuselageButton", "FALCON BODY A");
        Assert.True(Kit.Active("ArtRoot3D/Falcon/Fuselage/Body1"));
        Assert.False(Kit.Active("ArtRoot3D/Hauler/Wings/Wing1") || Kit.Active("ArtRoot3D/Hauler/Tails/Tail2"));
        Assert.Equal(string.Empty, Kit.Data.WingPart);
        Assert.False(Kit.Active("Scaler/FlyButton"));
        Kit.Run(c, "tap " + Buttons + "WingsButton", "wait 1");
        // In the Falcon wings tray, the icon at index 5 must be FALCON WING A.
        Assert.Equal("FALCON WING A", Kit.Text(Play.Tray + "/DroidPlanePart(Clone)[5]/Text"));
    }

    [Fact]
    public void TappingTheChosenPartOfARebuiltPlaneAgainChangesNothing()
    {
        Commands c = FreeFlyHangar();
        Play.Build(c, "HAULER", "A", "A", "B", "A");
        // Leaving to the main menu and coming back rebuilds the saved plane. With the tail tray
        // open, a wheel scroll of -1 grows the tail to 1.2.
        Kit.Run(c, "tap Scaler/NavPanel/ToMainMenu", "wait 3", "tap Scaler/MenuScreen/Buttons/FreeFly", "wait 2",
            "tap " + Buttons + "TailButton", "wait 1", "scroll -1", "wait 0.5", "scroll 0");
        Assert.Equal(1.2f, Kit.Get("ArtRoot3D/Hauler/Tails/Tail2").transform.localScale.x, 3);
        // Tapping the tail that is already chosen must keep the resize and must not play the
        // ring_4 sound.
        Play.TapIcon(c, "HAULER TAIL B");
        Assert.Equal(1.2f, Kit.Get("ArtRoot3D/Hauler/Tails/Tail2").transform.localScale.x, 3);
        Assert.False(Kit.Get("UICamera/ring_4").GetComponent<AudioSource>().isPlaying);
    }

    [Fact]
    public void TheFirstTutorialLetsOnlyTheFuselageTrayOpen()
    {
        Commands c = FreeFlyHangar();
        // While the first tutorial runs these trays open empty; Assert.Empty walks the tray
        // Transform as an IEnumerable.
        foreach (string b in new[] { "WingsButton", "TailButton", "EngineButton", "WeaponsButton" })
        {
            Kit.Run(c, "tap " + Buttons + b, "wait 1");
            Assert.Empty(Kit.Get(Play.Tray).transform);
        }
    }

    [Fact]
    public void TheExtrasTrayArmsTheChosenWingAndKeepsTheChosenMissile()
    {
        Commands c = FreeFlyHangar();
        Play.Build(c, "FALCON", "A", "B", "A", "A");
        // The Falcon extras tray shows ten icons. Missile C arms the chosen wing B, so it lands
        // under Wing2 and is stored as that path.
        Kit.Run(c, "tap " + Buttons + "WeaponsButton", "wait 1");
        Assert.Equal(10, ShownIcons());
        Play.TapIcon(c, "FALCON MISSILE C");
        Assert.True(Kit.Active("ArtRoot3D/Falcon/Wings/Wing2/Weapons/Missile3"));
        Assert.Equal("Falcon/Wings/Wing2/Weapons/Missile3", Kit.Data.MissilePart);
        Transform icon = Play.Hangar.ChosenMissile;
        // With ChosenWeapon cleared and icon 18 put in focus, a direct MissileIconClicked call
        // must still mark that icon and keep Missile3 armed.
        Play.Hangar.ChosenWeapon = null;
        UIManager.instance.FocusTransform = Kit.Get(Play.Tray + "/DroidPlanePart(Clone)[18]").transform;
        Play.Hangar.MissileIconClicked();
        Kit.Run(c, "wait 0.2");
        Assert.True(Kit.Active(Play.Tray + "/DroidPlanePart(Clone)[18]/PlanePartActive"));
        Assert.True(Kit.Active("ArtRoot3D/Falcon/Wings/Wing2/Weapons/Missile3"));
    }

    [Fact]
    public void APaintTintsEveryPartTheSamePaintAgainOrANewPlaneTakesItOffAndCamoFollowsTheLastMaterial()
    {
        Commands c = FreeFlyHangar();
        Play.Build(c, "FALCON", "A", "A", "A", "A");
        // Each paint is chosen by opening the weapons tray, tapping the icon, and tapping the
        // button again to close it.
        Kit.Run(c, "tap " + Buttons + "WeaponsButton", "wait 1");
        Play.TapIcon(c, "LIGHT CAMO PAINT");
        Kit.Run(c, "tap " + Buttons + "WeaponsButton", "wait 1");
        Assert.True(Kit.Data.Camo);
        // Building a new plane drops the camo flag and sets the colour back to white.
        Play.Build(c, "HAULER", "A", "A", "A", "A");
        Assert.False(Kit.Data.Camo);
        Assert.Equal(Color.white, Kit.Data.PlaneColor);

        Kit.Run(c, "tap " + Buttons + "WeaponsButton", "wait 1");
        // Dark camo swaps the body to the camo material, tints the engine 0.2 grey, records that
        // colour, and turns the wing wireframe off.
        Play.TapIcon(c, "DARK CAMO PAINT");
        Renderer body = Kit.Get("ArtRoot3D/Hauler/Fuselage/Body1").GetComponent<Renderer>();
        Assert.Equal("PlaneMaterialCamo", body.material.name);
        Assert.Equal(new Color(0.2f, 0.2f, 0.2f, 1), Kit.Get("ArtRoot3D/Hauler/Engines/Engine1").GetComponent<Renderer>().material.color);
        Assert.Equal(new Color(0.2f, 0.2f, 0.2f, 1), Kit.Data.PlaneColor);
        Assert.True(Kit.Get("ArtRoot3D/Hauler/Wings/Wing1").GetComponent<WireFrameLineRenderer>().Off);
        Kit.Run(c, "tap " + Buttons + "WeaponsButton", "wait 1");
        Assert.True(Kit.Data.Camo);

        Kit.Run(c, "tap " + Buttons + "WeaponsButton", "wait 1");
        // White paint returns the plain material and clears the flag.
        Play.TapIcon(c, "WHITE PAINT");
        Assert.Equal("PlaneMaterial", body.material.name);
        Kit.Run(c, "tap " + Buttons + "WeaponsButton", "wait 1");
        Assert.False(Kit.Data.Camo);

        Kit.Run(c, "tap " + Buttons + "WeaponsButton", "wait 1");
        // Tapping the same paint twice takes it off: the body shows FuselageFill, the wireframe
        // returns, and the flag stays false.
        Play.TapIcon(c, "LIGHT CAMO PAINT");
        Play.TapIcon(c, "LIGHT CAMO PAINT");
        Assert.Equal("FuselageFill", body.material.name);
        Assert.False(Kit.Get("ArtRoot3D/Hauler/Wings/Wing1").GetComponent<WireFrameLineRenderer>().Off);
        Kit.Run(c, "tap " + Buttons + "WeaponsButton", "wait 1");
        Assert.False(Kit.Data.Camo);
        // After the paint was taken off, the flown jet carries the plain white material.
        Kit.Run(c, "tap Scaler/FlyButton", "wait 1");
        Material flown = Kit.Get("Jet/PlaneSetupRoot/Hauler/Fuselage/Body1").GetComponent<Renderer>().material;
        Assert.Equal("PlaneMaterial", flown.name);
        Assert.Equal(Color.white, flown.color);
    }

    [Fact]
    public void DragsTurnThePlaneAndScrollTheTrayWithinItsLimitsAndTheWheelZoomsOrResizes()
    {
        Commands c = FreeFlyHangar();
        Play.Build(c, "HAULER", "A", "A", "A", "A");
        Quaternion before = Kit.Get("ArtRoot3D/Hauler").transform.rotation;
        // A 40-pixel drag across open space turns the plane.
        Kit.Run(c, "press 400 400", "drag 40 0", "release", "wait 0.5");
        Assert.NotEqual(before, Kit.Get("ArtRoot3D/Hauler").transform.rotation);

        Vector3 cam = Kit.Get("ArtRoot3D/3DCam").transform.position;
        // A small scroll down brings the camera closer to the plane.
        Kit.Run(c, "scroll -0.1", "wait 0.2", "scroll 0", "wait 1");
        Assert.True(Vector3.Distance(Kit.Get("ArtRoot3D/3DCam").transform.position, Kit.Get("ArtRoot3D/Hauler").transform.position)
            < Vector3.Distance(cam, Kit.Get("ArtRoot3D/Hauler").transform.position));

        // With the fuselage tray open, two drags of -40 pull the tray to -168 while the press is
        // held. On release it eases back to its limit of -138 within a second.
        Kit.Run(c, "tap " + Buttons + "FuselageButton", "wait 1", "press 300 100", "drag -40 0", "drag -40 0");
        float x = Kit.Get(Play.Tray).transform.localPosition.x;
        Assert.Equal(-168f, x, 1);
        Kit.Run(c, "release", "wait 1");
        Assert.Equal(-138f, Kit.Get(Play.Tray).transform.localPosition.x, 1);
        // Dragging right by 60 and waiting three seconds brings the tray back to its start at 0.
        Kit.Run(c, "press 300 100", "drag 30 0", "drag 30 0", "release", "wait 3");
        Assert.Equal(0f, Kit.Get(Play.Tray).transform.localPosition.x, 1);

        // With the wings tray open, the wheel resizes the wing instead of zooming. A scroll of -1
        // gives 1.2 and raises the lift bar by 14 × 0.1 = 1.4, and a scroll of +1 then gives 0.9.
        Kit.Run(c, "tap " + Buttons + "FuselageButton", "wait 1", "tap " + Buttons + "WingsButton", "wait 1");
        float lift = Kit.Get("Scaler/PartsGraph/Lift/PosFill").transform.localScale.x;
        Kit.Run(c, "scroll -1", "wait 0.5", "scroll 0");
        Assert.Equal(1.2f, Kit.Get("ArtRoot3D/Hauler/Wings/Wing1").transform.localScale.x, 3);
        Assert.Equal(lift + 14 * 0.1f, Kit.Get("Scaler/PartsGraph/Lift/PosFill").transform.localScale.x, 3);
        Kit.Run(c, "scroll 1", "wait 0.5", "scroll 0");
        Assert.Equal(0.9f, Kit.Get("ArtRoot3D/Hauler/Wings/Wing1").transform.localScale.x, 3);
    }

    [Fact]
    public void TheIdlePlaneSpinsHalfARadianASecond()
    {
        Commands c = FreeFlyHangar();
        Play.Choose(c, "FuselageButton", "HAULER BODY A");
        // Half a radian is 0.5 × Rad2Deg, about 28.65 degrees, so after one second the yaw must
        // have dropped by that much, checked to one decimal.
        float y = Kit.Get("ArtRoot3D/Hauler").transform.localRotation.eulerAngles.y;
        Kit.Run(c, "wait 1");
        Assert.Equal(y - 0.5f * Mathf.Rad2Deg, Kit.Get("ArtRoot3D/Hauler").transform.localRotation.eulerAngles.y, 1);
    }

    [Fact]
    public void APinchZoomsTheHangarCamera()
    {
        Commands c = FreeFlyHangar();
        Play.Build(c, "HAULER", "A", "A", "A", "A");
        Vector3 plane = Kit.Get("ArtRoot3D/Hauler").transform.position;
        float before = Vector3.Distance(Kit.Get("ArtRoot3D/3DCam").transform.position, plane);
        // A pinch of -30 moves the hangar camera toward the plane.
        Kit.Run(c, "pinch -30", "wait 1");
        Assert.True(Vector3.Distance(Kit.Get("ArtRoot3D/3DCam").transform.position, plane) < before);
    }

    [Fact]
    public void TheStatBarsSumThePartsAndClampAtFull()
    {
        Commands c = FreeFlyHangar();
        Play.Build(c, "HAULER", "B", "B", "B", "B");
        HangarManager h = Play.Hangar;
        // For the all-B Hauler, GetDrag(null) gives the full 1, while GetDrag of the chosen engine
        // gives 0.95, the sum of the three listed terms. The drag bar then sits at 14 × 1.
        Assert.Equal(1f, h.GetDrag(null));
        Assert.Equal(0.45f + 0.35f + 0.15f, h.GetDrag(h.ChosenEngine), 3);
        Assert.Equal(0.7f, h.GetLift(null), 3);
        Assert.Equal(0.81f, h.GetWeight(null), 3);
        Assert.Equal(14f, Kit.Get("Scaler/PartsGraph/Drag/Fill").transform.localScale.x, 3);
    }

    [Fact]
    public void SettingsInTheHangarToggleSoundAndMusicAndShowHelpAndAbout()
    {
        Commands c = FreeFlyHangar();
        string options = "Scaler/SettingsPanel/MainPanel/OptionsPanel";
        // Hangar settings match the menu's: both toggles write 0 and the ambient track stops. Help
        // and About open in turn, and two Backs close the panel with UITray back at its origin.
        Kit.Run(c, "tap Scaler/NavPanel/Settings", "wait 1", "tap " + options + "/FxOn", "tap " + options + "/MusicOn");
        Assert.True(Kit.Active(options + "/FxOff") && Kit.Active(options + "/MusicOff"));
        Assert.Equal(0, PlayerPrefs.GetInt("FX", 1) + PlayerPrefs.GetInt("MUSIC", 1));
        Assert.False(Kit.Get("UICamera/audio_low_ambient_bg").GetComponent<AudioSource>().isPlaying);
        Kit.Run(c, "tap " + options + "/Help", "wait 1");
        Assert.True(Kit.Active("Scaler/SettingsPanel/MainPanel/HelpPanel"));
        Kit.Run(c, "tap Scaler/SettingsPanel/TopPanel/BackButton", "wait 1", "tap " + options + "/About", "wait 1");
        Assert.True(Kit.Active("Scaler/SettingsPanel/MainPanel/AboutPanel"));
        Kit.Run(c, "tap Scaler/SettingsPanel/TopPanel/BackButton", "wait 1", "tap Scaler/SettingsPanel/TopPanel/BackButton", "wait 3");
        Assert.False(Kit.Active("Scaler/SettingsPanel"));
        Assert.Equal(Vector3.zero, Kit.Get("Scaler/UITray").transform.localPosition);
    }

    [Fact]
    public void FlyWritesTheBuildsStatsAndTheNavButtonsReturnToTheMenu()
    {
        Commands c = FreeFlyHangar();
        Play.Build(c, "FALCON", "B", "A", "B", "B");
        // Back from the hangar lands on the menu's mission screen, with the Falcon's tail B kept
        // as Tail2.
        Kit.Run(c, "tap Scaler/NavPanel/Back", "wait 1");
        Assert.Equal("DroidMenu", Application.loadedLevelName);
        Assert.Equal("Falcon/Tails/Tail2", Kit.Data.TailPart);
        Assert.True(Kit.Active("Scaler/MissionScreen/MainPanel"));

        // Returning through FreeFly rebuilds the saved Falcon, so Engine2 is active.
        Kit.Run(c, "tap Scaler/MissionScreen/TopPanel/BackButton", "wait 1", "tap Scaler/MenuScreen/Buttons/FreeFly", "wait 2");
        Assert.True(Kit.Active("ArtRoot3D/Falcon/Engines/Engine2"));
        // ToMainMenu lands on the menu without the mission screen.
        Kit.Run(c, "tap Scaler/NavPanel/ToMainMenu", "wait 1");
        Assert.Equal("DroidMenu", Application.loadedLevelName);
        Assert.False(Kit.Active("Scaler/MissionScreen"));

        // Tapping Fly writes the build's stats to Kit.Data at once, and the Flight scene loads a
        // second later.
        Kit.Run(c, "tap Scaler/MenuScreen/Buttons/FreeFly", "wait 2", "tap Scaler/FlyButton");
        GameData d = Kit.Data;
        // The seven stats are compared within 1e-4 through Approx, and drag is compared to three
        // decimals.
        Assert.Equal(new[] { 0.38f, 0.9f, 0.48f, 0.8f, 0.7f, 0.6f, 0.3f },
            new[] { d.PlaneLift, d.PlaneThrust, d.PlaneWeight, d.Consumption, d.Handling, d.Stability, d.CarryingCapacity }, new Approx());
        Assert.Equal(0.9f, d.PlaneDrag, 3);
        Kit.Run(c, "wait 1");
        Assert.Equal("Flight", Application.loadedLevelName);
    }

    /// <summary>
    /// Equals accepts a gap under 1e-4. GetHashCode returns 0 for every value, so floats that are
    /// close never differ by hash.
    /// </summary>
    class Approx : System.Collections.Generic.IEqualityComparer<float>
    {
        public bool Equals(float a, float b) { return System.Math.Abs(a - b) < 1e-4f; }
        public int GetHashCode(float f) { return 0; }
    }
}
