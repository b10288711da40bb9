/*
 * Runs a speed-and-range trial on a 10-second clock with the jet at full thrust and a full tank.
 * Update records peak speed and the distance from the manager each active frame, shows distance in
 * 50-unit steps and watches fuel, and FinishedMission scores both values, awards stars on speed
 * and picks one of three failure messages when the pass test fails.
 */
using UnityEngine;

public class Combat2Mission
    : Mission
{
    public float TargetSpeed
        = float.MinValue;
    public float MaxSpeed
        = float.MinValue;
    public float TargetDistance
        = float.MinValue;
    public float MaxDistance
        = float.MinValue;

    /// <summary>
    /// Previous frame's fuel, starting at 100 so Update can see the frame the tank crosses to
    /// empty.
    /// </summary>
    private float lastFuel = 100.0f;

    public Combat2Mission(FlightManager manager)
        : base(manager)
    {
        TargetSpeed = manager.Data.CurrentMission.TargetSpeed;
        TargetDistance = manager.Data.CurrentMission.TargetDistance;

        Jet.CurrentFuel = Jet.TotalFuel;
        Jet.EngineThrust = Jet.MaxThrust;
    }

    public override void StartMission()
    {
        TimeTilEnd = 10.0F;

        MainOutput
            = "MANTAINING COURSE FOR DISTANCE";

        TargetOutput
            = string.Empty;

        Manager.DistanceTraveled = 0;

        Jet.EngineThrust = Jet.MaxThrust;

        base.StartMission();
    }

    public override void FinishedMission()
    {
        Score
            += 10 * (int)MaxSpeed;
        Score
            += 10 * (int)MaxDistance;

        // Passing needs both peaks strictly above target; equal values fail.
        if ((MaxDistance > TargetDistance)
            &&
            (MaxSpeed > TargetSpeed))
        {
            Star = 1;
            // With a target of 600 the two- and three-star marks are 630 and 660.
            if (MaxSpeed > (TargetSpeed + (TargetSpeed * 0.05f)))
            {
                Star = 2;
            }

            if (MaxSpeed > (TargetSpeed + (TargetSpeed * 0.1f)))
            {
                Star = 3;
            }

            EndMission(true, "YOU PASSED");
        }
        else if ((MaxSpeed < TargetSpeed)
            && (MaxDistance < TargetDistance))
        {
            // Both below target: the message carries speed and range.
            string failMsg = FlightManager.Messages[FlightManager.MessageID.Combat2Fail];
            int vDisplayed = (int)Mathf.Floor(MaxSpeed);
            string speedToString = vDisplayed.ToString() + "  MPH";

            if (vDisplayed > 700)
            {
                float mach = vDisplayed / 761.2f;
                speedToString = "MACH " + mach.ToString("#.##");
            }

            failMsg = failMsg.Replace("%SPEED%", speedToString);
            failMsg = failMsg.Replace("%RANGE%", ((int)MaxDistance).ToString() + " MILES");

            EndMission(false, failMsg);
        }
        else if (MaxSpeed < TargetSpeed)
        {
            // Speed below target alone; both %SPEED% and %RANGE% are filled in.
            string failMsg = FlightManager.Messages[FlightManager.MessageID.Combat2FailSpeed];
            int vDisplayed = (int)Mathf.Floor(MaxSpeed);
            string speedToString = vDisplayed.ToString() + "  MPH";

            if (vDisplayed > 700)
            {
                float mach = vDisplayed / 761.2f;
                speedToString = "MACH " + mach.ToString("#.##");
            }

            failMsg = failMsg.Replace("%SPEED%", speedToString);
            failMsg = failMsg.Replace("%RANGE%", ((int)MaxDistance).ToString() + " MILES");

            EndMission(false, failMsg);
        }
        else
        {
            // Reached when speed is at or above target, so only the range is reported.
            string failMsg = FlightManager.Messages[FlightManager.MessageID.DistanceFail];
            failMsg = failMsg.Replace("%RANGE%", ((int)MaxDistance).ToString() + " MILES");

            EndMission(false, failMsg);
        }

        base.FinishedMission();
    }

    public override void Update(float dt)
    {
        // With the clock started at 10, this bound holds on every active frame.
        if ((Started == true)
            && (Finished == false)
            && (TimeTilEnd <= 25.0f))
        {
            // Rounds down to a multiple of 50: 1234 becomes 1200.
            int vDisplayed = (int)(Mathf.Floor(Manager.DistanceTraveled / 50.0f) * 50.0f);
            MainOutput
                = "DISTANCE TRAVELLED: " + vDisplayed;

            TargetOutput
                = "TARGET DISTANCE: " + TargetDistance.ToString();

            Score
                += (int)(1000f * Time.deltaTime);

            if (Jet.CurrentSpeed > MaxSpeed)
            {
                MaxSpeed = Jet.CurrentSpeed;
            }

            // Set the max distance
            MaxDistance
                = Manager.DistanceTraveled;

            // Fires once, on the frame fuel drops from positive to zero or below, and only when no
            // animator action is queued on the jet.
            if (lastFuel > 0.0f
                && Jet.CurrentFuel <= 0.0f
                && !Animator.Instance.HasActions(Jet.transform))
            {
                EngineAction powerWarning
                        = new EngineAction(
                                        Jet.transform,
                                        Jet.MaxThrust,
                                        10.0f,
                                        new System.TimeSpan(0, 0, 0, 3)
                                    );
                Animator.Instance.AddAction(powerWarning);
            }

            // Overrides the distance readout set above whenever fuel is 100 or less.
            if (Jet.CurrentFuel <= 100.0f)
            {
                MainOutput = "WARNING: LOW FUEL";
            }

            lastFuel = Jet.CurrentFuel;
        }

        base.Update(dt);
    }
}
