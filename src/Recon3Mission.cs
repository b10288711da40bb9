/*
 * Runs a long-range reconnaissance mission. The constructor loads the target speed and distance
 * and fills the fuel. StartMission sets TimeTilEnd to 20, resets the distance and sets thrust to
 * 80%. While the mission runs, Update burns fuel and records peak speed and distance.
 * FinishedMission turns those values into a score, stars or a failure message. Update does this
 * work only once TimeTilEnd is at most 15, so the first stretch after start is a preparation
 * phase.
 */
using UnityEngine;

public class Recon3Mission : Mission
{
	/// <summary>
	/// These start at the most negative float so the first value Update records always replaces
	/// them.
	/// </summary>
	public float MaxSpeed = float.MinValue;
	public float MaxDistance = float.MinValue;
	
	public float TargetSpeed = float.MinValue;
	public float TargetDistance = float.MinValue;
	/// <summary>
	/// Holds the fuel level from the previous Update, so the frame where fuel first reaches zero
	/// can be found.
	/// </summary>
	private float lastFuel = 100;
	
	public Recon3Mission (FlightManager manager) : base (manager)
	{
		this.TargetSpeed = manager.Data.CurrentMission.TargetSpeed;
		this.TargetDistance = manager.Data.CurrentMission.TargetDistance;
		
		this.Jet.CurrentFuel = this.Jet.TotalFuel;
		this.Jet.EngineThrust = this.Jet.MaxThrust;
	}
	
	public override void StartMission ()
	{
		this.TimeTilEnd = 20f;
		this.MainOutput = "PREPARING FOR LONG DISTANCE RECONNAISSANCE";
		this.TargetOutput = string.Empty;
		
		Manager.DistanceTraveled = 0f;
		
		this.Jet.EngineThrust = this.Jet.MaxThrust * 0.8f;
		
		
		base.StartMission ();
	}

	public override void FinishedMission ()
	{
		// Ten points per whole mph of peak speed and per mile; for example, 500 mph and 300 miles
		// add 8000.
		this.Score += 10 * (int)MaxSpeed;
		this.Score += 10 * (int)MaxDistance;
		this.Star = 1;
		
		// To pass, both values must be strictly above their targets. With a target of 1000 miles,
		// going past 1250 earns 2 stars, and 3 stars also needs FuelConsumption of at most 0.6.
		if (MaxDistance > TargetDistance && MaxSpeed > TargetSpeed)
		{
			this.Star = 1;
			if (MaxDistance > TargetDistance * 1.25)
				this.Star = 2;
			
			if (MaxDistance > TargetDistance * 1.25 && Jet.FuelConsumption <= 0.6f)
				this.Star = 3;
			
			this.EndMission(true, "YOU PASSED");
		}
		else if (this.Jet.CurrentFuel <= 0)
		{
			// This is checked before the speed and range messages, so running out of fuel takes
			// priority over missing a target.
			Debug.Log  ("MISSION FAILED - FUEL");
			this.EndMission (false, FlightManager.Messages[FlightManager.MessageID.Fuel]);
		}
		else if (MaxSpeed < TargetSpeed && MaxDistance < TargetDistance)
		{
			string msg = FlightManager.Messages[FlightManager.MessageID.Combat2Fail];
			int speed = (int)Mathf.Floor(MaxSpeed);
			string txt = speed.ToString() + "  MPH";
			// Speeds above 700 mph are shown as Mach at 761.2 mph each; for example, 900 mph
			// becomes "MACH 1.18".
			if (speed > 700)
			{
				float mach = speed/761.2f;
				txt = "MACH " + mach.ToString("#.##");
			}
			
			Debug.Log  ("MISSION FAILED - SPEED RANGE");
			
			msg = msg.Replace("%SPEED%", txt);
			msg = msg.Replace("%RANGE%", ((int)MaxDistance).ToString() + " MILES");
			this.EndMission (false, msg);
		}
		else if (MaxSpeed < TargetSpeed)
		{
			// Speed is below its target here, while the distance reached at least its own target.
			string msg = FlightManager.Messages[FlightManager.MessageID.Combat1Fail];
			int speed = (int)Mathf.Floor(MaxSpeed);
			string txt = speed.ToString() + "  MPH";
			if (speed > 700)
			{
				float mach = speed/761.2f;
				txt = "MACH " + mach.ToString("#.##");
			}
			
			Debug.Log  ("MISSION FAILED - SPEED");
			msg = msg.Replace("%SPEED%", txt);
			msg = msg.Replace("%RANGE%", ((int)MaxDistance).ToString() + " MILES");
			this.EndMission (false, msg);
		}
		else
		{
			// Speed is at least its target here, so either the distance did not exceed its target
			// or one of the two values only tied.
			string msg = FlightManager.Messages[FlightManager.MessageID.DistanceFail];
			Debug.Log  ("MISSION FAILED - RANGE");
			msg = msg.Replace("%RANGE%", ((int)MaxDistance).ToString() + " MILES");
			this.EndMission (false, msg);
		}
		
		
		base.FinishedMission ();
	}
	
	public override void Update (float dt)
	{
		if (this.Started && !this.Finished && this.TimeTilEnd <= 15f)
		{
			
			// Fuel burns only when Consumption is at least 0.5, and it uses Time.deltaTime rather
			// than dt.
			if (Manager.Data.Consumption >= 0.5f)
				this.Jet.CurrentFuel -= (Time.deltaTime * 100) * this.Jet.FuelConsumption;
			
			
			// The shown distance is rounded down to a multiple of 50; for example, 1234.7 shows as
			// 1200.
			int dist = (int)(Mathf.Floor(Manager.DistanceTraveled / 50f) * 50f);
			this.MainOutput = "DISTANCE TRAVELLED: " + dist.ToString();
			
			this.TargetOutput = "TARGET DISTANCE: " + TargetDistance.ToString();
			
			Score += (int)(100f * Time.deltaTime);
			if (Jet.CurrentSpeed > MaxSpeed) MaxSpeed = Jet.CurrentSpeed;
			// This is set to the current distance each frame, not kept as a peak.
			MaxDistance = Manager.DistanceTraveled;
			
			
			// Runs only on the frame fuel crosses to zero, and only if the Animator has no actions
			// running on the jet.
			if (lastFuel > 0 && Jet.CurrentFuel <= 0 && !Animator.Instance.HasActions (this.Jet.transform))
			{
				EngineAction act = new EngineAction (this.Jet.transform, this.Jet.MaxThrust, 10f, System.TimeSpan.FromSeconds (2f));
				Animator.Instance.AddAction (act);
			}
			
			if (Jet.CurrentFuel <= 100f)
			{
				// Replaces the distance readout set above for this frame.
				MainOutput = "WARNING: LOW FUEL";
			}
			
			lastFuel = Jet.CurrentFuel;
		}
		base.Update(dt);
	}
}
