/*
 * Loads a mission into a flight scene, runs it forward with Kit.Run wait commands, then sets
 * mission or flight fields and calls FinishedMission to check the result and message text on Play.
 * Started is the shared entry point, so each test but the camo one begins with the mission already
 * running.
 */
using UnityEngine;
using Xunit;
using ID = MissionInfo.MissionID;

/// <summary>The branches and rules the missions rest on, in a loaded flight scene.</summary>
public class MissionRuleTests
{
    /// <summary>
    /// The assert makes a test fail here, not later, if five seconds of waiting did not start the
    /// mission.
    /// </summary>
    static FlightManager Started(ID id, float lift)
    {
        FlightManager f = Play.Load(id, lift, 0.3f);
        Kit.Run(new Commands(), "wait 5");
        Assert.True(f.RunningMission.Started);
        return f;
    }

    [Fact]
    public void CombatMissionsEndWithTheRangeWhenTheDistanceFallsShort()
    {
        Combat2Mission two = (Combat2Mission)Started(ID.Combat2, 0.5f).RunningMission;
        two.MaxSpeed = 5000;
        two.MaxDistance = 100;
        two.FinishedMission();
        Assert.Equal("MISSION FAILED", Play.Result);
        Assert.Contains("did not reach the required distance of 100 MILES", Play.Message);

        // Combat3 takes its range from the flight's DistanceTraveled through Update(0), so the
        // distance is set before finishing; 100 miles at 5000 mph still fails on range and earns
        // no star.
        FlightManager f = Started(ID.Combat3, 0.5f);
        Combat3Mission three = (Combat3Mission)f.RunningMission;
        f.DistanceTraveled = 100;
        three.Update(0);
        three.MaxSpeed = 5000;
        three.FinishedMission();
        Assert.Contains("did not reach the required distance of 100 MILES", Play.Message);
        Assert.Equal(0, Kit.Data.Stars[(int)ID.Combat3]);
    }

    [Fact]
    public void Combat3ReportsBothShortfallsWithTheRangeFlown()
    {
        FlightManager f = Started(ID.Combat3, 0.5f);
        Combat3Mission three = (Combat3Mission)f.RunningMission;
        f.DistanceTraveled = 1234;
        three.Update(0);
        three.MaxSpeed = 10;
        three.FinishedMission();
        // The two spaces before MPH are matched exactly.
        Assert.Contains("top speed of 10  MPH and range of 1234 MILES", Play.Message);
    }

    [Fact]
    public void TheSurveillanceRollTurnsTheShortWayRound()
    {
        FlightManager f = Started(ID.Recon1, 0.5f);
        Kit.Run(new Commands(), "wait 9.5");
        Assert.Equal(1, ((Recon1Mission)f.RunningMission).Phase);
        // Sets the roll to 350 degrees and keeps the heading; a second later the roll must have
        // gone on past 360 to under 85, not back down through 180.
        f.Jet.transform.rotation = Quaternion.Euler(0, f.Jet.transform.rotation.eulerAngles.y, 350);
        Kit.Run(new Commands(), "wait 1");
        Assert.True(f.Jet.Roll > 350 || f.Jet.Roll < 85, "roll " + f.Jet.Roll);
    }

    [Fact]
    public void Transport2ReportsADistanceShortfallAsSuch()
    {
        Transport2Mission two = (Transport2Mission)Started(ID.Transport2, 0.6f).RunningMission;
        two.MaxDistance = 10;
        two.FinishedMission();
        Assert.Contains("did not reach the required distance of 10 MILES", Play.Message);
    }

    /// <summary>
    /// Divides the DistanceTraveled gained over 0.1 s by the straight-line distance the jet moved,
    /// giving the range multiplier.
    /// </summary>
    static float DistanceRatio(ID id, float lift)
    {
        FlightManager f = Started(id, lift);
        float d = f.DistanceTraveled;
        Vector3 p = f.Jet.transform.position;
        Kit.Run(new Commands(), "wait 0.1");
        return (f.DistanceTraveled - d) / Vector3.Distance(p, f.Jet.transform.position);
    }

    [Fact]
    public void TheTransportDistanceBonusNeedsEnoughWingArea()
    {
        // Only Transport2 at lift 0.6 gets about 4.2 to 4.35; the same mission at 0.4 and Combat2
        // at 0.6 stay near 1.2 to 1.35.
        Assert.InRange(DistanceRatio(ID.Transport2, 0.6f), 4.2f, 4.35f);
        Assert.InRange(DistanceRatio(ID.Transport2, 0.4f), 1.2f, 1.35f);
        Assert.InRange(DistanceRatio(ID.Combat2, 0.6f), 1.2f, 1.35f);
    }

    [Fact]
    public void ACamoPlaneFliesInTheLightenedColour()
    {
        FlightManager f = Play.Load(ID.FreeFly, 0.5f, 0.3f);
        f.Data.Camo = true;
        Transform body = Kit.Get("Jet/PlaneSetupRoot/Hauler/Fuselage/Body1").transform;
        // A 0.2 grey body comes out with the camo material and red 0.5, checked to three places.
        f.ResetPlaneMaterials(body, new Color(0.2f, 0.2f, 0.2f, 1));
        Material m = body.GetComponent<Renderer>().material;
        Assert.Equal("PlaneMaterialCamo", m.name);
        Assert.Equal(0.5f, m.color.r, 3);
    }
}
