/*
 * Tests weight and distance together. StartMission resets the target weight, with the same
 * small-wing penalty as the other weight tests. Update records distance, peak speed and weight.
 * FinishedMission passes only if the weight and distance beat their targets and carrying capacity
 * is positive, and the stars then depend on PlaneDrag and PlaneLift rather than on margins.
 */
using UnityEngine;

public class Transport2Mission : Mission
{
	public float TargetWeight = 0f;
	public float MaxSpeed = float.MinValue;
	public float MaxDistance = float.MinValue;
	
	public float TargetSpeed = float.MinValue;
	public float TargetDistance = float.MinValue;
	
	public Transport2Mission (FlightManager manager) : base (manager) 
	{
		// StartMission overwrites this with one below the jet's weight.
		this.TargetWeight = this.Jet.Weight + manager.Data.CurrentMission.TargetSpeed;

		this.Jet.EngineThrust = this.Jet.MaxThrust / 2f;
		this.Jet.CurrentFuel = this.Jet.TotalFuel;
		TargetSpeed = manager.Data.CurrentMission.TargetSpeed;
		TargetDistance = manager.Data.CurrentMission.TargetDistance;
	}
	
	public override void StartMission ()
	{
		this.TargetWeight = this.Jet.Weight - 1f;
		
		if (this.Jet.WingArea/400f <= 0.45f)
		{
			this.Manager.TooHeavy = true;
			
			this.TargetWeight *= 3;
			this.Jet.AirDrag  *= 2;
			this.Jet.Weight *= 5;
		}
		
		
		this.TimeTilEnd = 10f;
		this.MainOutput = "TESTING WEIGHT LOAD ";
		this.TargetOutput = string.Empty;
		base.StartMission ();
	}
	
	public override void FinishedMission ()
	{
		// Ten points per unit of weight plus the miles flown; for example, a weight of 100 over
		// 300 miles scores 1300.
		this.Score = (int)(10f * this.Jet.Weight + MaxDistance);
		
		if (this.Jet.Weight > TargetWeight && MaxDistance > TargetDistance && Manager.Data.CarryingCapacity > 0)
		{
			this.Star = 1;
			// PlaneDrag and PlaneLift above 0.8 decide the stars; how far the weight or distance
			// exceeded its target does not matter.
			if (Manager.Data.PlaneDrag > 0.8f)
				this.Star = 2;
			
			if (Manager.Data.PlaneDrag > 0.8f && Manager.Data.PlaneLift > 0.8f)
				this.Star = 3;
			
			this.EndMission(true, "YOU PASSED");
		}
		else if (Manager.Data.CarryingCapacity <= 0)
			this.EndMission(false, FlightManager.Messages[FlightManager.MessageID.CantCarry]);
		
		else if (MaxDistance < TargetDistance)
		{
				// Fills %SPEED% and %RANGE% the same way as the other missions, showing Mach above
				// 700 mph.
				string msg = FlightManager.Messages[FlightManager.MessageID.DistanceFail];
				int speed = (int)Mathf.Floor(MaxSpeed);
				string txt = speed.ToString() + "  MPH";
				if (speed > 700)
				{
					float mach = speed/761.2f;
					txt = "MACH " + mach.ToString("#.##");
				}
				msg = msg.Replace("%SPEED%", txt);
				msg = msg.Replace("%RANGE%", ((int)MaxDistance).ToString() + " MILES");
				this.EndMission (false, msg);
		}
		else
			this.EndMission(false, FlightManager.Messages[FlightManager.MessageID.TooHeavy]);
		
		base.FinishedMission ();
	}
	
	public override void Update (float dt)
	{
		// 33-11 is 22, so this already runs at the starting TimeTilEnd of 10.
		if (this.Started && !this.Finished && this.TimeTilEnd <= (33-11))
		{
			// This holds the current distance, not a peak.
			MaxDistance = Manager.DistanceTraveled;
			if (Jet.CurrentSpeed > MaxSpeed) MaxSpeed = Jet.CurrentSpeed;
			
			int weightto = (int)Mathf.Floor(this.Jet.Weight);
			Score += (int)(1000f * Time.deltaTime);
			this.MainOutput = "CURRENT WEIGHT: " + weightto.ToString();
			this.TargetOutput = "TARGET WEIGHT: " + ((int)this.TargetWeight).ToString();
		}
		base.Update(dt);
	}
}
