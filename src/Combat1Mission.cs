/*
 * Runs a top-speed trial on a 10-second clock: StartMission queues an engine animation toward full
 * thrust, Update keeps the highest jet speed seen and shows it beside the target, and
 * FinishedMission turns that peak into score, stars and a pass or fail message for EndMission.
 */
using UnityEngine;

public class Combat1Mission
    : Mission
{
    public float TargetSpeed
        = float.MinValue;
    /// <summary>
    /// Starts at float.MinValue so the first speed sampled in Update always replaces it.
    /// </summary>
    public float MaxSpeedAchieved
        = float.MinValue;

    #region Constructors
    public Combat1Mission(FlightManager manager)
        : base(manager)
    {
        TargetSpeed = manager.Data.CurrentMission.TargetSpeed;
        Jet.EngineThrust = (Jet.MaxThrust / 2);
        Jet.CurrentFuel = Jet.TotalFuel;
    }
    #endregion

    #region Public Methods
    public override void StartMission()
    {
        Debug.Log("HIT");
        TimeTilEnd = 10.0F;

        MainOutput = "APPLYING MAXIMUM THRUST OF "
                     +
                     Manager.Data.PlaneThrust;

        TargetOutput = string.Empty;

        EngineAction thrust
            = new EngineAction(
                    Jet.transform,
                    150.0F,
                    Jet.MaxThrust,
                    System.TimeSpan.FromSeconds(3.0)
                );

        Animator.Instance
                        .AddAction(thrust);

        // Called last because the base resets Score and Star and sets the launch velocity after
        // this override's setup.
        base.StartMission();
    }

    public override void FinishedMission()
    {
        Score
            +=
            10 * (int)MaxSpeedAchieved;

        // Star thresholds are strict: with a target of 500, a peak of 600 passes the 575 mark for
        // two stars but not the 650 mark for three.
        if (MaxSpeedAchieved > TargetSpeed)
        {
            Star = 1;
            if (MaxSpeedAchieved > (TargetSpeed + (TargetSpeed * 0.15f)))
            {
                Star = 2;
            }

            if (MaxSpeedAchieved > (TargetSpeed + (TargetSpeed * 0.30f)))
            {
                Star = 3;
            }

            EndMission(true, "YOU PASSED");
        }
        else
        {
            int vDisplayed = (int)Mathf.Floor(MaxSpeedAchieved);
            string speedToString = vDisplayed.ToString() + "  MPH";

            // Above 700 the speed is shown as a Mach number, for example 800 / 761.2 gives MACH
            // 1.05.
            if (vDisplayed > 700)
            {
                float mach = vDisplayed / 761.2f;
                speedToString = "MACH " + mach.ToString("#.##");
            }

            string failDesc = FlightManager.Messages[FlightManager.MessageID.Combat1Fail];

            failDesc = failDesc.Replace("%SPEED%", speedToString);

            EndMission(false, failDesc);
        }

        base.FinishedMission();
    }

    public override void Update(float dt)
    {
        if (Started == true
            && Finished == false)
        {
            if (Jet.CurrentSpeed > MaxSpeedAchieved)
            {
                MaxSpeedAchieved = Jet.CurrentSpeed;
            }

            if (TimeTilEnd <= 256.0F)
            {
                int vDisplayed = (int)Mathf.Floor(MaxSpeedAchieved);

                // Adds 1000 points per second, truncated per frame, so a 0.016 s frame adds 16.
                Score
                    +=
                    (int)(1000 * Time.deltaTime);

                MainOutput
                    = "CURRENT MAX SPEED: " + vDisplayed.ToString();

                TargetOutput
                    = "TARGET SPEED: " + TargetSpeed.ToString();
            }
        }

        // Runs after the peak update, so the final frame's speed counts before the base may call
        // FinishedMission.
        base.Update(dt);
    }
    #endregion
}
