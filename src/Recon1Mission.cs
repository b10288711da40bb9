/*
 * Runs a two-phase reconnaissance flight on a 20-second clock. StartMission queues a climb
 * animation and registers ClimbOver with the animator for the jet; ClimbOver advances Phase and
 * queues a roll. Update samples distance and altitude from the manager each active frame and shows
 * altitude only in phase 0, and FinishedMission grades altitude and distance, with stars from
 * altitude alone.
 */
using UnityEngine;

public class Recon1Mission
    : Mission
{
    public float TargetAltitude;
    public float TargetDistance;
    public float Distance;
    public float MaxSpeed
        = float.MinValue;
    public float MaxDistance
        = float.MinValue;
    public float Altitude;

    /// <summary>
    /// 0 during the climb; ClimbOver raises it, which stops the altitude readout and its score
    /// ticks in Update.
    /// </summary>
    public int Phase
        = 0;

    #region Constructors
    public Recon1Mission(FlightManager manager)
        : base(manager)
    {
        TargetAltitude = manager.Data.CurrentMission.TargetAltitude;
        TargetDistance = manager.Data.CurrentMission.TargetDistance;
        Jet.EngineThrust = (Jet.MaxThrust / 2);
        Jet.CurrentFuel = Jet.TotalFuel;
    }
    #endregion

    #region Public Methods

    public override void StartMission()
    {
        Debug.Log("HIT");
        TimeTilEnd = 20.0F;

        MainOutput = "BEGIN ALTITUDE ASCENT TO "
                     +
                     ((int)TargetAltitude).ToString();

        TargetOutput = string.Empty;

        AltitudeAction climb
            = new AltitudeAction(Jet.transform,
                                 200.0F,
                                 System.TimeSpan.FromSeconds(10.0F));

        Animator.Instance
                        .AddAction(climb);

        // ClimbOver is handed to the animator for the jet's transform; it is what moves the
        // mission past phase 0.
        Animator.Instance
                        .Callback(Jet.transform,
                                  ClimbOver);

        base.StartMission();
    }

    public void ClimbOver()
    {
        Phase += 1;

        MainOutput
            = "BEGING SURVEILLANCE TEST";

        RollAction roll
            = new RollAction(Jet.transform,
                                85.0F,
                                System.TimeSpan.FromSeconds(15.0F));

        Animator.Instance
                        .AddAction(roll);
    }

    public override void FinishedMission()
    {
        // Scores ten points per unit of distance and altitude, so 300 and 5000 add 53000.
        Score
            += 10 * (int)Distance;
        Score
            += 10 * (int)Altitude;

        // Both must strictly exceed their targets to pass.
        if ((Altitude > TargetAltitude) &&
            (Distance > TargetDistance))
        {
            Star = 1;
            // Star marks are 1.2 and 1.5 times the target altitude: for a target of 1000, 1300
            // earns two stars and 1600 three.
            if (Altitude > (TargetAltitude * 1.2))
            {
                Star = 2;
            }

            if (Altitude > (TargetAltitude * 1.5))
            {
                Star = 3;
            }

            EndMission(true, "YOU PASSED");
        }
        else
        {
            string failDesc = FlightManager.Messages[FlightManager.MessageID.Combat2Fail];

            // Fail messages are chosen most specific first: both short, then altitude only,
            // otherwise distance.
            if ((Altitude < TargetAltitude) &&
                (MaxDistance < TargetDistance))
            {
                failDesc = FlightManager.Messages[FlightManager.MessageID.HeightAndDistance];
                int vDisplayed = (int)Mathf.Floor(Altitude);
                string heightToString = vDisplayed.ToString() + "  ft";

                failDesc = failDesc.Replace("%HEIGHT%", heightToString);
                failDesc = failDesc.Replace("%RANGE%", ((int)MaxDistance).ToString() + " MILES");
            }
            else if (Altitude < TargetAltitude)
            {
                failDesc = FlightManager.Messages[FlightManager.MessageID.Height];
                int vDisplayed = (int)Mathf.Floor(Altitude);
                string heightToString = vDisplayed.ToString() + "  ft";
                failDesc = failDesc.Replace("%HEIGHT%", heightToString);
            }
            else
            {
                // Reached when altitude meets or exceeds the target, so only range is reported.
                failDesc = FlightManager.Messages[FlightManager.MessageID.DistanceFail];
                failDesc = failDesc.Replace("%RANGE%", ((int)MaxDistance).ToString() + " MILES");
            }

            EndMission(false, failDesc);
        }

        base.FinishedMission();
    }

    public override void Update(float dt)
    {
        if (Started == true
            && Finished == false)
        {
            // Distance and Altitude are the values FinishedMission grades, taken from the last
            // active frame.
            Distance = Manager.DistanceTraveled;
            Altitude = Manager.AltitudeGained;

            if (Jet.CurrentSpeed > MaxSpeed)
            {
                MaxSpeed = Jet.CurrentSpeed;
            }

            // Set the max distance
            MaxDistance
                = Manager.DistanceTraveled;

            // The 20-second bound matches the start of the clock, so in practice Phase decides
            // whether the altitude readout runs.
            if (TimeTilEnd <= 20.0F &&
                Phase == 0)
            {
                int vDisplayed = (int)Mathf.Floor(Altitude);

                Score
                    +=
                    (int)(1000 * Time.deltaTime);

                MainOutput
                    = "CURRENT ALTITUDE: " + vDisplayed;

                TargetOutput
                    = "TARGET ALTITUDE: " + TargetAltitude.ToString();
            }
        }

        base.Update(dt);
    }
    #endregion
}
