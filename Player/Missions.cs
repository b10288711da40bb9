/// <summary>
/// The nine test missions that sit on the mission buttons' MissionHolder, in their plainest form.
/// </summary>
public static class Missions
{
    /// <summary>
    /// Only the ID and the three texts are set here; each mission sets its own targets afterwards.
    /// </summary>
    static MissionInfo M(MissionInfo.MissionID id, string title, string goal, string desc)
    {
        return new MissionInfo { ID = id, MissionTitle = title, MissionGoal = goal, MissionDescription = desc };
    }

    /// <summary>
    /// Fresh instances on each call, so each MissionHolder gets its own object.
    /// </summary>
    public static MissionInfo[] All()
    {
        // Targets left unset keep their defaults, so recon1 sets altitude and distance to 2000 but
        // no speed.
        MissionInfo recon1 = M(MissionInfo.MissionID.Recon1, "High Watch", "CLIMB ABOVE 2000 FT AND HOLD COURSE", "Climb to altitude and hold a steady surveillance roll.");
        recon1.TargetAltitude = 2000; recon1.TargetDistance = 2000;
        MissionInfo recon2 = M(MissionInfo.MissionID.Recon2, "Long Look", "FLY 6000 MILES ABOVE 1200 MPH", "Fly a long reconnaissance leg on one tank.");
        recon2.TargetSpeed = 1200; recon2.TargetDistance = 6000;
        MissionInfo recon3 = M(MissionInfo.MissionID.Recon3, "Deep Survey", "FLY 7000 MILES ABOVE 1400 MPH", "Fly deep into the range at speed on one tank.");
        recon3.TargetSpeed = 1400; recon3.TargetDistance = 7000;
        MissionInfo combat1 = M(MissionInfo.MissionID.Combat1, "Intercept", "REACH 1400 MPH", "Reach top speed to intercept the target.");
        combat1.TargetSpeed = 1400;
        MissionInfo combat2 = M(MissionInfo.MissionID.Combat2, "Pursuit", "REACH 1600 MPH AND FLY 3000 MILES", "Hold a high speed over a long pursuit.");
        combat2.TargetSpeed = 1600; combat2.TargetDistance = 3000;
        MissionInfo combat3 = M(MissionInfo.MissionID.Combat3, "Strike", "REACH 1800 MPH AND FLY 3500 MILES", "Strike fast and far.");
        combat3.TargetSpeed = 1800; combat3.TargetDistance = 3500;
        // Heavy Lift sets no target.
        MissionInfo transport1 = M(MissionInfo.MissionID.Transport1, "Heavy Lift", "CARRY THE LOAD", "Lift the cargo and keep flying.");
        MissionInfo transport2 = M(MissionInfo.MissionID.Transport2, "Supply Run", "CARRY THE LOAD 4000 MILES", "Carry the cargo over a long supply run.");
        transport2.TargetSpeed = 500; transport2.TargetDistance = 4000;
        MissionInfo transport3 = M(MissionInfo.MissionID.Transport3, "Airlift", "TAKE ON 300 LBS OF CARGO IN FLIGHT", "Take on extra cargo while flying.");
        transport3.TargetWeight = 300;
        // Three recon, three combat and three transport missions, nine in all; DroidMenu places
        // each by its ID, not by this order.
        return new[] { recon1, recon2, recon3, combat1, combat2, combat3, transport1, transport2, transport3 };
    }
}
