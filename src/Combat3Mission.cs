/*
 * Runs a 10-second speed-and-range trial with a full tank at full thrust. Update tracks peak
 * speed, copies the manager's distance into MaxDistance, rounds it for display and warns on low
 * fuel; FinishedMission adds ten points per unit of peak speed and distance, sets stars from speed
 * alone and chooses among four failure messages in a fixed order.
 */
using UnityEngine;

/// <summary>
/// Same as Combat2, except the pass check uses the live Manager.DistanceTraveled and there is an
/// extra fuel-out failure branch before the distance one.
/// </summary>
public class Combat3Mission
    : Mission
{
    public float TargetSpeed
        = float.MinValue;
    public float MaxSpeed
        = float.MinValue;
    public float TargetDistance
        = float.MinValue;
    /// <summary>
    /// Unlike MaxSpeed this starts at 0, and it is set from the manager's distance each active
    /// frame.
    /// </summary>
    public float MaxDistance;
    private float lastFuel = 100.0f;

    public Combat3Mission(FlightManager manager)
        : base(manager)
    {
        TargetSpeed = manager.Data.CurrentMission.TargetSpeed;
        TargetDistance = manager.Data.CurrentMission.TargetDistance;

        Jet.CurrentFuel = Jet.TotalFuel;
        Jet.EngineThrust = Jet.MaxThrust;

    }

    public override void StartMission()
    {
        Debug.Log("HIT");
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
            +=
            10 * (int)MaxSpeed;

        // For example a distance of 120.7 adds 1200.
        Score
            += 10 * (int)Manager.DistanceTraveled;

        // Both comparisons are strict, so matching a target exactly does not pass.
        if ((Manager.DistanceTraveled > TargetDistance)
            &&
            (MaxSpeed > TargetSpeed))
        {
            Star = 1;
            // Marks sit 15 and 30 percent above target: 575 and 650 for a target of 500.
            if (MaxSpeed > (TargetSpeed + (TargetSpeed * 0.15f)))
            {
                Star = 2;
            }

            if (MaxSpeed > (TargetSpeed + (TargetSpeed * 0.3f)))
            {
                Star = 3;
            }

            EndMission(true, "YOU PASSED");
        }
        else if ((MaxSpeed < TargetSpeed)
            && (Manager.DistanceTraveled < TargetDistance))
        {
            string failMsg = FlightManager.Messages[FlightManager.MessageID.Combat2Fail];
            int vDisplayed = (int)Mathf.Floor(MaxSpeed);
            string speedToString = vDisplayed.ToString() + "  MPH";

            if (vDisplayed > 700)
            {
                float mach = vDisplayed / 761.2f;
                speedToString = "MACH " + mach.ToString("#.##");
            }

            failMsg = failMsg.Replace("%SPEED%", speedToString);
            // The range shown is MaxDistance from the last active frame, not the live distance
            // used in the pass test.
            failMsg = failMsg.Replace("%RANGE%", ((int)MaxDistance).ToString() + " MILES");

            EndMission(false, failMsg);
        }
        else if (MaxSpeed < TargetSpeed)
        {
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
        else if (Jet.CurrentFuel <= 0.0f)
        {
            // Reached only when speed is at or above target, so a dry tank is reported ahead of a
            // plain range shortfall.
            string failMsg = FlightManager.Messages[FlightManager.MessageID.Combat2FailFuel];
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
            // Speed is fine and fuel remains, so only the range is reported.
            string failMsg = FlightManager.Messages[FlightManager.MessageID.DistanceFail];
            failMsg = failMsg.Replace("%RANGE%", ((int)MaxDistance).ToString() + " MILES");

            EndMission(false, failMsg);
        }

        base.FinishedMission();
    }

    public override void Update(float dt)
    {
        // TimeTilEnd starts at 10, so the 25 bound holds on every active frame.
        if ((Started == true)
            && (Finished == false)
            && (TimeTilEnd <= 25.0f))
        {
            // Shown in steps of 50: 1234 displays as 1200.
            int vDisplayed = (int)(Mathf.Floor(Manager.DistanceTraveled / 50.0f) * 50.0f);
            MainOutput
                = "DISTANCE TRAVELLED: " + vDisplayed;

            TargetOutput
                = "TARGET DISTANCE: " + TargetDistance.ToString();

            // About 1000 points per second, truncated each frame.
            Score
                += (int)(1000f * Time.deltaTime);

            if (Jet.CurrentSpeed > MaxSpeed)
            {
                MaxSpeed = Jet.CurrentSpeed;
            }

            MaxDistance
                = Manager.DistanceTraveled;

            // Edge check against lastFuel: the engine action is queued once, on the frame the tank
            // empties, unless actions are already running on the jet.
            if (lastFuel > 0.0f
                && Jet.CurrentFuel <= 0.0f
                && !Animator.Instance.HasActions(Jet.transform))
            {
                EngineAction thrust
                        = new EngineAction(
                                        Jet.transform,
                                        Jet.MaxThrust,
                                        10.0f,
                                        new System.TimeSpan(0, 0, 0, 3)
                                    );
                Animator.Instance.AddAction(thrust);
            }


            // Replaces the distance line while fuel is at or below 100.
            if (Jet.CurrentFuel <= 100.0f)
            {
                MainOutput = "WARNING: LOW FUEL";
            }
            lastFuel = Jet.CurrentFuel;
        }

        // Runs after the sampling above so the final frame counts before the base may call
        // FinishedMission.
        base.Update(dt);
    }
}
