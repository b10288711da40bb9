/*
 * Tests a payload. The constructor sets the target weight to the jet's weight plus the mission's
 * target. StartMission queues a 15-second WeightAction with that mission target. Update shows the
 * current and target weight. FinishedMission recomputes the target, applies the small-wing
 * penalty, and passes whenever carrying capacity is positive.
 */
using UnityEngine;

public class Transport3Mission : Mission
{
	public float TargetWeight = 0f;
	
	public Transport3Mission(FlightManager manager) : base (manager) 
	{
		this.TargetWeight = this.Jet.Weight + manager.Data.CurrentMission.TargetWeight;

		this.Jet.EngineThrust = this.Jet.MaxThrust / 2f;
		this.Jet.CurrentFuel = this.Jet.TotalFuel;
	}
	
	public override void  StartMission()
	{
		this.TimeTilEnd = 10f;
		this.MainOutput = "TESTING WEIGHT LOAD ";
		this.TargetOutput = string.Empty;
		
		
		WeightAction act = new WeightAction(this.Jet.transform, Manager.Data.CurrentMission.TargetWeight, System.TimeSpan.FromSeconds(15));
		Animator.Instance.AddAction(act);
		
		base.StartMission ();
	}
	
	public override void  FinishedMission()
	{
		// The target is recomputed here, so the target shown during flight is still the
		// constructor's value.
		this.TargetWeight = this.Jet.Weight - 1f;
		if (this.Jet.WingArea/400f <= 0.45f)
		{
			this.Manager.TooHeavy = true;
			
			this.TargetWeight *= 3;
			this.Jet.AirDrag  *= 2;
			this.Jet.Weight *= 5;
		}
		
		
		Debug.Log("PAYLOAD TRANSPORT 3 " + Manager.Data.PayLoad.ToString() );
		// The score uses the weight after any fivefold penalty; for example, a weight of 120
		// becomes 600, giving 60000.
		this.Score = ((int)(100f * this.Jet.Weight));
		if (Manager.Data.CarryingCapacity <= 0)
			this.EndMission(false, FlightManager.Messages[FlightManager.MessageID.CantCarry]);
		else
		{
			this.Star = 1;
			if (Manager.Data.PlaneDrag > 0.8f)
				this.Star = 2;
			
			// Three stars also needs PlaneWeight of at least 0.8.
			if (Manager.Data.PlaneDrag > 0.8f && Manager.Data.PlaneLift > 0.8f && Manager.Data.PlaneWeight >= 0.8f)
				this.Star = 3;
			
			this.EndMission(true, "YOU PASSED");
		}
		this.MainOutput = string.Empty;
		this.TargetOutput = string.Empty;
		
		base.FinishedMission ();
	}
	
	public override void  Update (float dt)
	{
		// 33-7 is 26, so this already runs at the starting TimeTilEnd of 10.
		if (this.Started && !this.Finished && this.TimeTilEnd <= (33-7))
		{
			int weightto = (int)Mathf.Floor(this.Jet.Weight);
			Score += (int)(1000f * Time.deltaTime);
			this.MainOutput = "CURRENT WEIGHT: " + weightto.ToString();
			this.TargetOutput = "TARGET WEIGHT: " + ((int)this.TargetWeight).ToString();
		}
		base.Update (dt);
	}
}
