/*
 * Flies missions and free flights end to end. Each test either loads a mission or plays one from
 * the menu through Play, then feeds typed commands such as wait, tap, collide, stick, tilt and
 * press to a Commands session through Kit.Run. It then reads GUI objects by their '/' paths, along
 * with the running Mission, Kit.Data and PlayerPrefs. The three mission theories share
 * FlyAndCheck, where each row names the mission, the plane, a four-letter build and a fragment of
 * the expected message. The facts cover the countdown and a crash, a crash in free flight, the
 * results panel's buttons, the pause dialog, and the free-flight controls and readouts. Waits
 * advance game time, so each check depends on the waits run before it.
 */
using UnityEngine;
using Xunit;
using ID = MissionInfo.MissionID;

/// <summary>Flying the test missions, from the menu through the hangar, and the mission rules.</summary>
public class FlightTests
{
    /// <summary>
    /// Both prefixes are joined with '/' and child names to build the paths that Kit.Get,
    /// Kit.Active and tap commands look up.
    /// </summary>
    const string Back = "GUI/MissionAchieved/Back";
    const string Bottom = "GUI/FlightGUI/BottomControls";

    /// <summary>Flies the build ("AAAB": body, wing, tail, engine) on the mission and checks the
    /// results panel, the kept score and stars, and the next level.</summary>
    static void FlyAndCheck(ID id, string plane, string parts, bool passes, string message)
    {
        // The four-letter build is cut into single letters, so "ABBB" passes "A", "B", "B", "B" as
        // body, wing, tail and engine; a string shorter than four characters makes Substring
        // throw.
        Play.Mission(id, plane, parts.Substring(0, 1), parts.Substring(1, 1), parts.Substring(2, 1), parts.Substring(3, 1));
        // The result is compared whole, while the message only has to contain the row's fragment.
        Assert.Equal(passes ? "MISSION SUCCESS" : "MISSION FAILED", Play.Result);
        Assert.Contains(message, Play.Message);
        Assert.DoesNotContain("%", Play.Message);
        Mission m = Play.Flight.RunningMission;
        // The kept score and stars are read from Kit.Data arrays indexed by the mission ID's
        // integer value, and must equal what the running mission ended with, whether it passed or
        // failed.
        Assert.Equal(m.Score, Kit.Data.Scores[(int)id]);
        Assert.Equal(m.Star, Kit.Data.Stars[(int)id]);
        // A pass needs both a star in the mission and a visible Star1 on the panel; a fail holds
        // if either is missing.
        Assert.Equal(passes, m.Star > 0 && Kit.Active(Back + "/Star1"));
        // The unlock check runs only when the ID's value mod 3 is 0 or 1. A value of 4 gives 1 and
        // checks that ID 5 unlocks exactly on a pass, while a value of 5 gives 2 and skips the
        // check.
        if ((int)id % 3 < 2) Assert.Equal(passes, Kit.Data.IsLevelUnlocked(id + 1));
        // The thrust graph's fill must have grown past zero on every row, whatever the result.
        Assert.True(Kit.Get(Back + "/ThrustGraph/Fill").transform.localScale.x > 0);
    }

    /// <summary>
    /// Each row names the mission, the plane, the build letters, whether it passes, and a fragment
    /// of the expected message.
    /// </summary>
    [Theory]
    [InlineData(ID.Recon1, "FALCON", "AAAA", true, "YOU PASSED")]
    [InlineData(ID.Recon1, "HAULER", "AAAA", false, "only reached an altitude of")]
    [InlineData(ID.Recon2, "FALCON", "AAAA", true, "YOU PASSED")]
    [InlineData(ID.Recon2, "FALCON", "ABBB", false, "lacked the necessary fuel consumption")]
    [InlineData(ID.Recon3, "FALCON", "ABBB", true, "YOU PASSED")]
    [InlineData(ID.Recon3, "HAULER", "AAAA", false, "lacked the necessary fuel consumption")]
    public void ReconMissionsPassOrFailByTheBuild(ID id, string plane, string parts, bool passes, string message)
    {
        FlyAndCheck(id, plane, parts, passes, message);
    }

    /// <summary>
    /// Only the Falcon passes these rows; the Hauler fails on speed, with the all-B build on
    /// Combat3 quoting a higher mark than the all-A builds on the first two.
    /// </summary>
    [Theory]
    [InlineData(ID.Combat1, "FALCON", "AAAA", true, "YOU PASSED")]
    [InlineData(ID.Combat1, "HAULER", "AAAA", false, "top speed of MACH 1.")]
    [InlineData(ID.Combat2, "FALCON", "AAAA", true, "YOU PASSED")]
    [InlineData(ID.Combat2, "HAULER", "AAAA", false, "top speed of MACH 1.")]
    [InlineData(ID.Combat3, "FALCON", "AAAA", true, "YOU PASSED")]
    [InlineData(ID.Combat3, "HAULER", "BBBB", false, "top speed of MACH 2.")]
    public void CombatMissionsPassOrFailByTheBuild(ID id, string plane, string parts, bool passes, string message)
    {
        FlyAndCheck(id, plane, parts, passes, message);
    }

    /// <summary>
    /// Only the Hauler passes the transport rows, and the Falcon fails all three with the same
    /// cargo message.
    /// </summary>
    [Theory]
    [InlineData(ID.Transport1, "HAULER", "AAAA", true, "YOU PASSED")]
    [InlineData(ID.Transport1, "FALCON", "AAAA", false, "not suitable for transporting cargo")]
    [InlineData(ID.Transport2, "HAULER", "AAAA", true, "YOU PASSED")]
    [InlineData(ID.Transport2, "FALCON", "AAAA", false, "not suitable for transporting cargo")]
    [InlineData(ID.Transport3, "HAULER", "BBBB", true, "YOU PASSED")]
    [InlineData(ID.Transport3, "FALCON", "AAAA", false, "not suitable for transporting cargo")]
    public void TransportMissionsPassOrFailByTheBuild(ID id, string plane, string parts, bool passes, string message)
    {
        FlyAndCheck(id, plane, parts, passes, message);
    }

    [Fact]
    public void TheCountdownRunsThenACrashFailsTheMission()
    {
        FlightManager f = Play.Load(ID.Combat1, 0.5f, 0.3f);
        Commands c = new Commands();
        // The times add up: the countdown reads 2 after 1 second, the mission timer has started by
        // 5 seconds, and it reads 0 by 13.3 seconds.
        Kit.Run(c, "wait 1");
        Assert.Equal("BEGIN TEST IN 2", Kit.Text("GUI/FlightGUI/TopControls/MissionText"));
        ChaseCamera chase = f.MainCam.GetComponent<ChaseCamera>();
        // The trail is how far the chase camera sits from its target point, which is chase.height
        // above and chase.distance behind the jet, in the jet's own space.
        float trail = Vector3.Distance(chase.transform.position, f.Jet.transform.TransformPoint(0, chase.height, -chase.distance));
        // With precision 0 both sides are rounded to whole units, so a jet at 30 units a second
        // with damping 3 must trail by about 10.
        Assert.Equal(f.Jet.rigidbody.velocity.magnitude / chase.damping, trail, 0);
        Kit.Run(c, "wait 4");
        Assert.StartsWith("MISSION ENDS IN", Kit.Text("GUI/FlightGUI/TopControls/MissionText"));
        Kit.Run(c, "wait 8.3");
        Assert.Equal("MISSION ENDS IN 0", Kit.Text("GUI/FlightGUI/TopControls/MissionText"));
        // The collision lands after the timer reads 0. Two seconds later the result is a fail that
        // blames power, and the Hauler's body has a Rigidbody of its own.
        Kit.Run(c, "collide Jet", "wait 2");
        Assert.Equal("MISSION FAILED", Play.Result);
        Assert.Contains("lacked appropriate power to sustain flight", Play.Message);
        Assert.NotNull(Kit.Get("Jet/PlaneSetupRoot/Hauler/Fuselage/Body1").GetComponent<Rigidbody>());
    }

    [Fact]
    public void ACrashInFreeFlightFreezesTheJetAndBreaksThePlane()
    {
        FlightManager f = Play.Load(ID.FreeFly, 0.5f, 0.3f);
        Commands c = new Commands();
        // In free flight a crash ends no mission: the jet turns kinematic, time slows to 0.7, and
        // each of the four parts gets its own Rigidbody.
        Kit.Run(c, "wait 1", "collide Jet");
        Assert.True(f.Jet.rigidbody.isKinematic);
        Assert.Equal(0.7f, Time.timeScale);
        foreach (string part in new[] { "Fuselage/Body1", "Wings/Wing1", "Tails/Tail1", "Engines/Engine1" })
            Assert.NotNull(Kit.Get("Jet/PlaneSetupRoot/Hauler/" + part).GetComponent<Rigidbody>());
        Assert.NotNull(Kit.Get("Jet/PlaneSetupRoot/Hauler/Wings/Wing1/Smoke(Clone)"));
        // Leaving through the pause dialog's ToMissions button must put the time scale back to 1.
        Kit.Run(c, "tap GUI/FlightGUI/UIPanel/Settings", "wait 3", "tap GUI/SettingsPanel/MainPanel/OptionsPanel/ToMissions");
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void AfterTheResultsTheCraftIsSavedFlownFreeSharedAndTheButtonsLeave()
    {
        // Play.Mission hands back the Commands it flew with, so later taps continue the same
        // session on the results panel.
        Commands c = Play.Mission(ID.Combat1, "FALCON", "A", "A", "A", "A");
        int score = Play.Flight.RunningMission.Score;
        // Saving goes to slot 0 here, as the keys with the suffix 0 show, and the button's text
        // turns to SAVED.
        Kit.Run(c, "tap " + Back + "/SaveAircraft/SaveAircraftButton", "wait 1");
        Assert.Equal(score, PlayerPrefs.GetInt("PLANESCORE0", 0));
        Assert.Equal("Falcon/Wings/Wing1", PlayerPrefs.GetString("WingPart0", ""));
        Assert.Equal("SAVED", Kit.Text(Back + "/SaveAircraft/Text"));

        // Kit.Run returns the run's output. The first Share tap reports the feature as not
        // available, and a second tap must not report it again.
        Assert.Contains("not available", Kit.Run(c, "tap " + Back + "/Share"));
        Assert.DoesNotContain("not available", Kit.Run(c, "tap " + Back + "/Share"));

        FlightManager f = Play.Flight;
        // FreeFlyButton puts the jet at (0, 500, 0) at once. Three seconds later it flies under
        // physics, with the fly stick live and the results panel gone.
        Kit.Run(c, "wait 1", "tap " + Back + "/FreeFlyButton/FreeFlyButton");
        Assert.Equal(new Vector3(0, 500, 0), f.Jet.transform.position);
        Kit.Run(c, "wait 3");
        Assert.True(Kit.Data.FreeFlying && !f.Jet.rigidbody.isKinematic);
        Assert.True(Kit.Get(Bottom + "/FlyStick").GetComponent<ThumbStick>().Active);
        Assert.False(Kit.Active("GUI/MissionAchieved"));
    }

    /// <summary>
    /// Each row pairs a results button with the scene it must load.
    /// </summary>
    [Theory]
    [InlineData("NextMission", "DroidMenu")]
    [InlineData("BackButton", "Hangar")]
    public void TheResultButtonsLeaveForTheMenuListOrTheHangar(string button, string scene)
    {
        // The Hauler fails Combat1, so the buttons are checked on a failed run.
        Commands c = Play.Mission(ID.Combat1, "HAULER", "A", "A", "A", "A");
        Kit.Run(c, "tap " + Back + "/" + button, "wait 1");
        Assert.Equal(scene, Application.loadedLevelName);
        // Each scene is checked by one object it shows: the first combat level in the menu list,
        // or the Hauler's body in the hangar.
        if (scene == "DroidMenu") Assert.True(Kit.Active("Scaler/MissionScreen/MainPanel/CombatColumn/Level1"));
        else Assert.True(Kit.Active("ArtRoot3D/Hauler/Fuselage/Body1"));
    }

    [Fact]
    public void ThePauseDialogLeavesAFreeFlightForTheMissionsList()
    {
        Play.Load(ID.FreeFly, 0.5f, 0.3f);
        // The waits give the dialog and the scene change time to run before the scene name is
        // read.
        Kit.Run(new Commands(), "wait 1", "tap GUI/FlightGUI/UIPanel/Settings", "wait 1",
            "tap GUI/SettingsPanel/MainPanel/OptionsPanel/ToMissions", "wait 1");
        Assert.Equal("DroidMenu", Application.loadedLevelName);
        Assert.True(Kit.Active("Scaler/MissionScreen/MainPanel/CombatColumn/Level1"));
    }

    [Fact]
    public void InFreeFlightTheSticksTiltAndFingersFlyTheJetAndTheInstrumentsFollow()
    {
        FlightManager f = Play.Load(ID.FreeFly, 0.5f, 0.3f);
        Commands c = new Commands();
        Kit.Run(c, "wait 1");
        float thrust = f.Jet.EngineThrust;
        // Dragging the thrust stick up by 40 must raise EngineThrust within half a second, and on
        // release the stick returns to its local origin.
        Kit.Run(c, "stick " + Bottom + "/ThrustStick 0 40", "wait 0.5");
        Assert.True(f.Jet.EngineThrust > thrust);
        Kit.Run(c, "release", "wait 0.5");
        Assert.Equal(Vector3.zero, Kit.Get(Bottom + "/ThrustStick").transform.localPosition);

        // A device tilt of 0.6 on y for one second must move the tilt readout off 0°. The speed
        // readout must be either MACH with a decimal, or a whole number followed by two spaces and
        // MPH.
        Kit.Run(c, "tilt 0 0.6 0", "wait 1", "tilt 0 0 0");
        Assert.NotEqual("0°", Kit.Text("GUI/FlightGUI/TopControls/Tilt"));
        Assert.EndsWith("°", Kit.Text("GUI/FlightGUI/TopControls/Tilt"));
        Assert.Matches("^(MACH [0-9.]+|[0-9]+  MPH)$", Kit.Text("GUI/FlightGUI/TopControls/Speed"));
        Assert.EndsWith(" FT", Kit.Text("GUI/FlightGUI/TopControls/Altitude"));
        Assert.Equal("FPS: 30.00", Kit.Text("GUI/FlightGUI/TopControls/FPS"));

        Vector3 heading = f.Jet.transform.forward;
        // The fly stick is released in the same run, so the new heading must have been set while
        // the stick was held.
        Kit.Run(c, "stick " + Bottom + "/FlyStick 0 45", "wait 0.5", "release");
        Assert.NotEqual(heading, f.Jet.transform.forward);

        // Four touches and then a press at (100, 100) fire a rocket, which must be gone within
        // 10.1 seconds.
        Kit.Run(c, "touches 4", "press 100 100", "touches 0", "release");
        Assert.NotNull(GameObject.Find("Rocket(Clone)"));
        Kit.Run(c, "wait 10.1");
        Assert.Null(GameObject.Find("Rocket(Clone)"));
    }

    [Fact]
    public void PauseFreezesTheJetAndSlidesTheHudOutAndResumeBringsThemBack()
    {
        FlightManager f = Play.Load(ID.FreeFly, 0.5f, 0.3f);
        Commands c = new Commands();
        string options = "GUI/SettingsPanel/MainPanel/OptionsPanel";
        // Opening settings freezes the jet and slides TopControls to a world y of 300, checked to
        // one decimal.
        Kit.Run(c, "wait 1", "tap GUI/FlightGUI/UIPanel/Settings", "wait 1");
        Assert.True(f.Jet.rigidbody.isKinematic);
        Assert.Equal(300f, Kit.Get("GUI/FlightGUI/TopControls").transform.position.y, 1);
        // The held position must not change through the option taps and the help panel while the
        // game is paused.
        Vector3 held = f.Jet.transform.position;
        Kit.Run(c, "tap " + options + "/FxOn", "tap " + options + "/MusicOn");
        // Both reads default to 1, so a sum of 0 needs both keys to have been written, not merely
        // missing.
        Assert.Equal(0, PlayerPrefs.GetInt("FX", 1) + PlayerPrefs.GetInt("MUSIC", 1));
        Assert.True(Kit.Active(options + "/FxOff") && Kit.Active(options + "/MusicOff"));
        Kit.Run(c, "tap " + options + "/Help", "wait 1");
        Assert.True(Kit.Active("GUI/SettingsPanel/MainPanel/HelpPanel"));
        // The first Back returns from help to the options. The second resumes play, and after four
        // seconds the jet flies again and TopControls is back at y 0.
        Kit.Run(c, "tap GUI/SettingsPanel/TopPanel/BackButton", "wait 1");
        Assert.True(Kit.Active(options));
        Assert.Equal(held, f.Jet.transform.position);
        Kit.Run(c, "tap GUI/SettingsPanel/TopPanel/BackButton", "wait 4");
        Assert.False(f.Jet.rigidbody.isKinematic);
        Assert.False(Kit.Active("GUI/SettingsPanel"));
        Assert.Equal(0f, Kit.Get("GUI/FlightGUI/TopControls").transform.position.y, 1);
        Assert.NotEqual(held, f.Jet.transform.position);
    }
}
