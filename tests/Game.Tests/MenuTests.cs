/*
 * Walks the menu scene from a fresh Kit.Start: the start-up music, the settings toggles and
 * panels, the mission list's locks, stars and scores, the briefing, and the ways into the hangar.
 * Some tests write Kit.Data or PlayerPrefs directly before tapping, so a screen can be checked
 * against known scores or saves. SaveCraft and WithTwoSavedCraft set up saved aircraft, which the
 * saved-aircraft screen then lists and flies. The last test checks how repeated saves fill their
 * slots.
 */
using UnityEngine;
using Xunit;

/// <summary>The menu's screens, from the Loader's scene through the Player's typed commands.</summary>
public class MenuTests
{
    /// <summary>
    /// Shared path prefixes for the settings options, the combat column and the saved-aircraft
    /// screen.
    /// </summary>
    const string Options = "Scaler/SettingsPanel/MainPanel/OptionsPanel";
    const string Combat = "Scaler/MissionScreen/MainPanel/CombatColumn";
    const string Saved = "Scaler/SavedAircraftScreen";

    [Fact]
    public void StartLoadsTheMenuDismissesTheLoadingPanelAndPlaysMusicWhileItIsOn()
    {
        // Kit.Start ends in the menu, with the loading panel gone and the ambient track playing.
        Kit.Start();
        Assert.Equal("DroidMenu", Application.loadedLevelName);
        Assert.True(Kit.Active("Scaler/MenuScreen/Buttons/Missions"));
        Assert.False(Kit.Active("Scaler/MainLoadPanel"));
        Assert.True(Kit.Get("UICamera/audio_low_ambient_bg").GetComponent<AudioSource>().isPlaying);

        // After Program.Register, writing MUSIC as 0 straight to PlayerPrefs must stop the track
        // within three seconds, with no tap.
        Program.Register();
        PlayerPrefs.SetInt("MUSIC", 0);
        Kit.Run(new Commands(), "wait 3");
        Assert.False(Kit.Get("UICamera/audio_low_ambient_bg").GetComponent<AudioSource>().isPlaying);
    }

    [Fact]
    public void SettingsToggleSoundAndMusicAndShowHelpAndAboutInTurn()
    {
        Commands c = Kit.Start();
        // Both toggles show their Off buttons and write 0, and the ambient track stops.
        Kit.Run(c, "tap Scaler/SettingsButton", "wait 1", "tap " + Options + "/MusicOn", "tap " + Options + "/FxOn");
        Assert.True(Kit.Active(Options + "/MusicOff") && Kit.Active(Options + "/FxOff"));
        Assert.False(Kit.Active(Options + "/MusicOn") || Kit.Active(Options + "/FxOn"));
        Assert.Equal(0, PlayerPrefs.GetInt("MUSIC", 1) + PlayerPrefs.GetInt("FX", 1));
        Assert.False(Kit.Get("UICamera/audio_low_ambient_bg").GetComponent<AudioSource>().isPlaying);
        // MusicOff restarts the track and writes 1. The key is read with a default of 0, so a
        // missing key would fail.
        Kit.Run(c, "tap " + Options + "/MusicOff");
        Assert.True(Kit.Get("UICamera/audio_low_ambient_bg").GetComponent<AudioSource>().isPlaying);
        Assert.Equal(1, PlayerPrefs.GetInt("MUSIC", 0));

        // Help and About open one at a time, with About hiding the options. Each Back steps out
        // one level, and the last one puts the menu buttons back at their origin.
        Kit.Run(c, "wait 1", "tap " + Options + "/Help", "wait 1");
        Assert.True(Kit.Active("Scaler/SettingsPanel/MainPanel/HelpPanel"));
        Kit.Run(c, "tap Scaler/SettingsPanel/TopPanel/BackButton", "wait 1", "tap " + Options + "/About", "wait 1");
        Assert.True(Kit.Active("Scaler/SettingsPanel/MainPanel/AboutPanel"));
        Assert.False(Kit.Active(Options));
        Kit.Run(c, "tap Scaler/SettingsPanel/TopPanel/BackButton", "wait 1");
        Assert.True(Kit.Active(Options));
        Kit.Run(c, "tap Scaler/SettingsPanel/TopPanel/BackButton", "wait 1");
        Assert.True(Kit.Active("Scaler/SettingsButton"));
        Assert.Equal(Vector3.zero, Kit.Get("Scaler/MenuScreen/Buttons").transform.localPosition);
    }

    [Fact]
    public void TheMissionListShowsLocksStarsAndScoresAndALockedLevelIgnoresATap()
    {
        Commands c = Kit.Start();
        // Scoring Combat1 with 1234 and two stars unlocks Level2, which shows 0. Level3 stays
        // locked and hides its score.
        Kit.Data.SetScore(MissionInfo.MissionID.Combat1, 1234, 2);
        Kit.Run(c, "tap Scaler/MenuScreen/Buttons/Missions", "wait 1");
        Assert.True(Kit.Enabled(Combat + "/Level1") && Kit.Enabled(Combat + "/Level2"));
        // The score is written with a thousands separator.
        Assert.Equal("1,234", Kit.Text(Combat + "/Level1/Score"));
        Assert.True(Kit.Active(Combat + "/Level1/Star2") && !Kit.Active(Combat + "/Level1/Star3"));
        Assert.Equal("0", Kit.Text(Combat + "/Level2/Score"));
        Assert.False(Kit.Active(Combat + "/Level2/Lock"));
        Assert.True(Kit.Enabled("Scaler/MissionScreen/MainPanel/ReconColumn/Level1"));
        Assert.True(Kit.Enabled("Scaler/MissionScreen/MainPanel/TransportColumn/Level1"));
        Assert.False(Kit.Enabled(Combat + "/Level3"));
        Assert.True(Kit.Active(Combat + "/Level3/Lock"));
        Assert.False(Kit.Active(Combat + "/Level3/Score"));

        // A tap on a locked level reports that the button does not respond, and no briefing opens.
        Assert.Contains("does not respond", Kit.Run(c, "tap " + Combat + "/Level3", "wait 1"));
        Assert.False(Kit.Active("Scaler/AcceptMissionScreen"));
    }

    [Fact]
    public void ABriefingShowsTheMissionAndADifferentMissionClearsThePlane()
    {
        Commands c = Kit.Start();
        // A scored Recon1 lets Recon2 open its briefing, showing name, level, description and the
        // recon logo.
        Kit.Data.SetScore(MissionInfo.MissionID.Recon1, 500, 1);
        Kit.Run(c, "tap Scaler/MenuScreen/Buttons/Missions", "wait 1", "tap Scaler/MissionScreen/MainPanel/ReconColumn/Level2", "wait 1");
        Assert.Equal("LONG LOOK", Kit.Text("Scaler/AcceptMissionScreen/MainPanel/MissionName"));
        Assert.Equal("LEVEL 2", Kit.Text("Scaler/AcceptMissionScreen/MainPanel/Level"));
        Assert.Equal("Fly a long reconnaissance leg on one tank.", Kit.Text("Scaler/AcceptMissionScreen/MainPanel/MissionDescription"));
        Assert.True(Kit.Active("Scaler/AcceptMissionScreen/MainPanel/ReconLogo"));
        Assert.False(Kit.Active("Scaler/AcceptMissionScreen/MainPanel/CombatLogo"));

        // Reopening the same mission keeps the chosen fuselage. Opening a different one clears it
        // to empty and shows that mission's score and star.
        Kit.Data.FuselagePart = "Falcon/Fuselage/Body1";
        Kit.Run(c, "tap Scaler/AcceptMissionScreen/TopPanel/BackButton", "wait 1", "tap Scaler/MissionScreen/MainPanel/ReconColumn/Level2", "wait 1");
        Assert.Equal("Falcon/Fuselage/Body1", Kit.Data.FuselagePart);
        Kit.Run(c, "tap Scaler/AcceptMissionScreen/TopPanel/BackButton", "wait 1", "tap Scaler/MissionScreen/MainPanel/ReconColumn/Level1", "wait 1");
        Assert.Equal("HIGH WATCH", Kit.Text("Scaler/AcceptMissionScreen/MainPanel/MissionName"));
        Assert.Equal("500", Kit.Text("Scaler/AcceptMissionScreen/MainPanel/Score"));
        Assert.True(Kit.Active("Scaler/AcceptMissionScreen/MainPanel/Star1"));
        Assert.Equal(string.Empty, Kit.Data.FuselagePart);
    }

    [Fact]
    public void AcceptingShowsTheLoadingScreenAndLoadsTheHangar()
    {
        Commands c = Kit.Start();
        Kit.Run(c, "tap Scaler/MenuScreen/Buttons/Missions", "wait 1", "tap " + Combat + "/Level1", "wait 1");
        // FreeFlying is set before Accept so the test can see Accept clear it while loading the
        // hangar for Combat1.
        Kit.Data.FreeFlying = true;
        Kit.Run(c, "tap Scaler/AcceptMissionScreen/MainPanel/Accept");
        Assert.Equal("Hangar", Application.loadedLevelName);
        Assert.Equal(MissionInfo.MissionID.Combat1, Kit.Data.CurrentMission.ID);
        Assert.False(Kit.Data.FreeFlying);
    }

    [Fact]
    public void FreeFlyFromTheMenuClearsTheGoalAndLoadsTheHangar()
    {
        Commands c = Kit.Start();
        // FreeFly loads the hangar at once, and the goal text is set by the time a second has
        // passed.
        Kit.Run(c, "tap Scaler/MenuScreen/Buttons/FreeFly");
        Assert.Equal("Hangar", Application.loadedLevelName);
        Kit.Run(c, "wait 1");
        Assert.Equal("FREE FLY", Kit.Text("Scaler/MissionGoal"));
        Assert.Equal(MissionInfo.MissionID.FreeFly, Kit.Data.CurrentMission.ID);
    }

    static void SaveCraft(GameData data, string plane, float thrust, MissionInfo.MissionID mission, int score, int stars)
    {
        // Fills Kit.Data with the plane's first part of each kind and fixed stats, then saves with
        // the given score and stars.
        data.FuselagePart = plane + "/Fuselage/Body1"; data.WingPart = plane + "/Wings/Wing1";
        data.TailPart = plane + "/Tails/Tail1"; data.EnginePart = plane + "/Engines/Engine1";
        data.PlaneThrust = thrust; data.PlaneDrag = 0.5f; data.PlaneLift = 0.5f; data.PlaneWeight = 0.5f;
        // Array.Find gives null when no mission has the ID.
        data.CurrentMission = System.Array.Find(Missions.All(), m => m.ID == mission);
        data.SavePlane(score, stars);
    }

    static Commands WithTwoSavedCraft()
    {
        Commands c = Kit.Start();
        // The saved-aircraft button is disabled before anything is saved.
        Assert.False(Kit.Enabled("Scaler/MenuScreen/Buttons/SavedPanel/SavedAircraft"));
        SaveCraft(Kit.Data, "Falcon", 0.5f, MissionInfo.MissionID.Combat1, 900, 1);
        SaveCraft(Kit.Data, "Hauler", 0.25f, MissionInfo.MissionID.Transport2, 4200, 3);
        // Reloading the menu makes it read the two saves, and after three seconds the
        // saved-aircraft screen is opened.
        Engine.LoadScene("DroidMenu");
        Kit.Run(c, "wait 3", "tap Scaler/MenuScreen/Buttons/SavedPanel/SavedAircraft", "wait 1");
        return c;
    }

    [Fact]
    public void SavedAircraftListsJustTheSavedSlotsAndShowsACraftsDetails()
    {
        Commands c = WithTwoSavedCraft();
        // Only the two saved slots take taps; the third is disabled, has no icon and does not
        // respond.
        Assert.True(Kit.Enabled(Saved + "/FirstPanel/Slot1") && Kit.Enabled(Saved + "/FirstPanel/Slot2"));
        Assert.False(Kit.Enabled(Saved + "/FirstPanel/Slot3"));
        Assert.False(Kit.Active(Saved + "/FirstPanel/Slot3/Icon"));
        Assert.Contains("does not respond", Kit.Run(c, "tap " + Saved + "/FirstPanel/Slot3"));

        Kit.Run(c, "tap " + Saved + "/FirstPanel/Slot2", "wait 1");
        Assert.Equal("AIRCRAFT 2", Kit.Text(Saved + "/MainPanel/CraftName"));
        Assert.Equal("4,200", Kit.Text(Saved + "/MainPanel/LastScore"));
        // The last-mission line shows Transport2's description, since that is the mission this
        // craft was saved with.
        Assert.Equal("Carry the cargo over a long supply run.", Kit.Text(Saved + "/MainPanel/LastMission"));
        Assert.True(Kit.Active(Saved + "/MainPanel/Star3"));
        // The Hauler's thrust of 0.25 fills the bar to 14 × 0.25 = 3.5, and its drag of 0.5 fills
        // it to 7.
        Assert.Equal(3.5f, Kit.Get(Saved + "/MainPanel/Thrust/Fill").transform.localScale.x, 3);
        Assert.Equal(7f, Kit.Get(Saved + "/MainPanel/Drag/Fill").transform.localScale.x, 3);
        Assert.Contains("not available", Kit.Run(c, "tap " + Saved + "/MainPanel/FaceBook"));

        Kit.Run(c, "tap " + Saved + "/TopPanel/BackButton", "wait 1");
        Assert.True(Kit.Active(Saved + "/FirstPanel/Slot1"));
        Assert.False(Kit.Active(Saved + "/MainPanel"));
    }

    [Fact]
    public void ASavedCraftFliesFreeOrBeatsItsHighscoreAsItsLastMission()
    {
        Commands c = WithTwoSavedCraft();
        // FreeFly on the first slot loads the Falcon straight into Flight, in free flight.
        Kit.Run(c, "tap " + Saved + "/FirstPanel/Slot1", "wait 1", "tap " + Saved + "/MainPanel/FreeFly");
        Assert.Equal("Flight", Application.loadedLevelName);
        Assert.True(Kit.Data.FreeFlying);
        Assert.Equal("Falcon/Fuselage/Body1", Kit.Data.FuselagePart);

        Kit.Run(c, "wait 1");
        Engine.LoadScene("DroidMenu");
        // BeatHighscore on the second slot goes to the hangar with the Hauler and its last
        // mission, Transport2, not in free flight.
        Kit.Run(c, "wait 3", "tap Scaler/MenuScreen/Buttons/SavedPanel/SavedAircraft", "wait 1", "tap " + Saved + "/FirstPanel/Slot2", "wait 1",
            "tap " + Saved + "/MainPanel/BeatHighscore");
        Assert.Equal("Hangar", Application.loadedLevelName);
        Assert.Equal(MissionInfo.MissionID.Transport2, Kit.Data.CurrentMission.ID);
        Assert.Equal("Hauler/Fuselage/Body1", Kit.Data.FuselagePart);
        Assert.False(Kit.Data.FreeFlying);
    }

    [Fact]
    public void TheSponsorButtonOpensItsAddress()
    {
        Commands c = Kit.Start();
        // Kit.Run's output must report opening a web address.
        Assert.Contains("Opening http://", Kit.Run(c, "tap Scaler/MenuScreen/Buttons/Sponsor"));
    }

    [Fact]
    public void TheSaveRingHasOneSlotForEachListedSlot()
    {
        Kit.Start();
        // Six saves score 100 to 600. The checks fit a ring of five slots: saves 1 to 5 fill slots
        // 0 to 4, and the sixth wraps to slot 0 with 600. So LASTPLANE reads 0 and PLANESCORE5 is
        // never written.
        for (int i = 1; i <= 6; i++) SaveCraft(Kit.Data, "Falcon", 0.1f * i, MissionInfo.MissionID.Combat1, 100 * i, 1);
        Assert.Equal(0, PlayerPrefs.GetInt("LASTPLANE", -1));
        Assert.Equal(600, PlayerPrefs.GetInt("PLANESCORE0", 0));
        Assert.Equal(0, PlayerPrefs.GetInt("PLANESCORE5", 0));
    }
}
