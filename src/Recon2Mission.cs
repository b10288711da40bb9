/*
 * Runs a long-range flight on a 20-second clock at 80 percent thrust with a full tank. Once 4
 * seconds have passed, Update may drain fuel, tracks peak speed and distance, shows distance in
 * 50-unit steps and warns on low fuel. FinishedMission scores speed and distance, requires both
 * targets met with fuel left to pass, and rates stars on distance and fuel consumption.
 */
using UnityEngine;

public class Recon2Mission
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
    /// Fuel from the previous active frame, starting at 100, used to spot the frame the tank
    /// empties.
    /// </summary>
    private float lastFuel = 100.0f;

    public Recon2Mission(FlightManager manager)
        : base(manager)
    {
        TargetSpeed = manager.Data.CurrentMission.TargetSpeed;
        TargetDistance = manager.Data.CurrentMission.TargetDistance;

        Jet.CurrentFuel = Jet.TotalFuel;
        Jet.EngineThrust = Jet.MaxThrust;
    }

    public override void StartMission()
    {
        TimeTilEnd = 20.0F;

        MainOutput
            = "PREPARING FOR LONG DISTANCE RECONNAISSANCE";

        TargetOutput
            = string.Empty;

        Manager.DistanceTraveled = 0;

        // Set to 80 percent here, overriding the full thrust set by the constructor.
        Jet.EngineThrust = Jet.MaxThrust * 0.8f;

        base.StartMission();
    }

    public override void FinishedMission()
    {
        Score
            += 10 * (int)MaxSpeed;
        Score
            += 10 * (int)MaxDistance;

        // Unlike the combat missions these tests use >=, so matching a target passes, but the tank
        // must not be empty.
        if ((MaxDistance >= TargetDistance)
            &&
            (MaxSpeed >= TargetSpeed)
            &&
            Jet.CurrentFuel > 0.0f)
        {
            Star = 1;
            // With a target of 1000, more than 1250 earns two stars, and three if
            // Jet.FuelConsumption is also 0.6 or less.
            if (MaxDistance > (TargetDistance * 1.25))
            {
                Star = 2;
            }

            if ((MaxDistance > (TargetDistance * 1.25)) && Jet.FuelConsumption <= 0.6f)
            {
                Star = 3;
            }

            EndMission(true, "YOU PASSED");
        }
        else
        {
            Debug.Log("MISSION FAILED");
            // An empty tank is reported first, ahead of any speed or range shortfall.
            if (Jet.CurrentFuel <= 0.0f)
            {
                Debug.Log("MISSION FAILED - FUEL");
                EndMission(false, FlightManager.Messages[FlightManager.MessageID.Fuel]);
            }
            else if ((MaxSpeed < TargetSpeed)
                && (MaxDistance < TargetDistance))
            {
                string failMsg = FlightManager.Messages[FlightManager.MessageID.Combat2Fail];
                int vDisplayed = (int)Mathf.Floor(MaxSpeed);
                string speedToString = vDisplayed.ToString() + "  MPH";

                if (vDisplayed > 700)
                {
                    float mach = vDisplayed / 761.2f;
                    speedToString = "MACH " + mach.ToString("#.##");
                }

                Debug.Log("MISSION FAILED - SPEED RANGE");
                failMsg = failMsg.Replace("%SPEED%", speedToString);
                failMsg = failMsg.Replace("%RANGE%", ((int)MaxDistance).ToString() + " MILES");

                EndMission(false, failMsg);
            }
            else if (MaxSpeed < TargetSpeed)
            {
                string failMsg = FlightManager.Messages[FlightManager.MessageID.Combat1Fail];
                int vDisplayed = (int)Mathf.Floor(MaxSpeed);
                string speedToString = vDisplayed.ToString() + "  MPH";

                if (vDisplayed > 700)
                {
                    float mach = vDisplayed / 761.2f;
                    speedToString = "MACH " + mach.ToString("#.##");
                }
                Debug.Log("MISSION FAILED - SPEED");

                failMsg = failMsg.Replace("%SPEED%", speedToString);
                failMsg = failMsg.Replace("%RANGE%", ((int)MaxDistance).ToString() + " MILES");

                EndMission(false, failMsg);
            }
            else
            {
                // Reached when speed is at or above target and fuel remains, so only range is
                // reported.
                string failMsg = FlightManager.Messages[FlightManager.MessageID.DistanceFail];
                Debug.Log("MISSION FAILED - RANGE");
                failMsg = failMsg.Replace("%RANGE%", ((int)MaxDistance).ToString() + " MILES");

                EndMission(false, failMsg);
            }
        }

        base.FinishedMission();
    }

    public override void Update(float dt)
    {
        // Starts 4 seconds into the 20-second clock, once TimeTilEnd has fallen to 16.
        if ((Started == true)
            && (Finished == false)
            && (TimeTilEnd <= 16.0f))
        {
            // Extra drain applies only while the consumption setting is 0.5 or more: at 0.02 s per
            // frame and FuelConsumption 0.6 it removes 4.2 fuel per frame.
            if (Manager.Data.Consumption >= 0.5f)
            {
                Jet.CurrentFuel -= (Time.deltaTime * 350.0f * Jet.FuelConsumption);
            }
            // Rounded down to a multiple of 50, so 1234 shows as 1200.
            int vDisplayed = (int)(Mathf.Floor(Manager.DistanceTraveled / 50.0f) * 50.0f);
            MainOutput
                = "DISTANCE TRAVELLED: " + vDisplayed;

            TargetOutput
                = "TARGET DISTANCE: " + TargetDistance.ToString();

            // A tenth of the combat missions' rate: about 100 points per second, truncated per
            // frame.
            Score
                += (int)(100f * Time.deltaTime);

            if (Jet.CurrentSpeed > MaxSpeed)
            {
                MaxSpeed = Jet.CurrentSpeed;
            }


            // Set the max distance
            MaxDistance
                = Manager.DistanceTraveled;

            // Queues an engine action with a 2-second span once, on the frame fuel goes from
            // positive to zero or below, if nothing else is animating the jet.
            if (lastFuel > 0.0f
                && Jet.CurrentFuel <= 0.0f
                && !Animator.Instance.HasActions(Jet.transform))
            {
                EngineAction powerWarning
                        = new EngineAction(
                                        Jet.transform,
                                        Jet.MaxThrust,
                                        10.0f,
                                        new System.TimeSpan(0, 0, 0, 2)
                                    );
                Animator.Instance.AddAction(powerWarning);
            }

            // Takes over the distance readout while fuel is 100 or less.
            if (Jet.CurrentFuel <= 100.0f)
            {
                MainOutput = "WARNING: LOW FUEL";
            }

            lastFuel = Jet.CurrentFuel;
        }

        base.Update(dt);
    }
}
