/*
 * Tests how much weight the jet can carry. StartMission sets the target to one below the jet's
 * weight. For small wings it also sets TooHeavy and raises the weight, the target and the drag.
 * Update shows the current and target weight, and FinishedMission gives stars by how far the
 * weight beats the target.
 */
using UnityEngine;

public class Transport1Mission : Mission
{
	public float TargetWeight = 0f;
	
	public Transport1Mission(FlightManager manager) : base (manager) 
	{
		this.Jet.EngineThrust = this.Jet.MaxThrust / 2f;
		this.Jet.CurrentFuel = this.Jet.TotalFuel;
	}
	
	public override void StartMission ()
	{
		this.TargetWeight = this.Jet.Weight - 1f;
		
		// Wings count as small when WingArea is at most 180, since 180/400 is 0.45.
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
		this.Score = (int)(10f * this.Jet.Weight);
		// With a target of 99, a weight of 110 earns 2 stars because it is above 108.9, and a
		// weight above 148.5 earns 3.
		if (this.Jet.Weight > TargetWeight && Manager.Data.CarryingCapacity > 0)
		{
			this.Star = 1;
			if (Jet.Weight > TargetWeight * 1.1)
				this.Star = 2;
			
			if (Jet.Weight > TargetWeight * 1.5)
				this.Star = 3;
			
			this.EndMission(true, "YOU PASSED");
		}
		else if (Manager.Data.CarryingCapacity <= 0)
			this.EndMission(false, FlightManager.Messages[FlightManager.MessageID.CantCarry]);
		else
			this.EndMission(false, FlightManager.Messages[FlightManager.MessageID.TooHeavy]);
		
		base.FinishedMission ();
	}
	
	public override void Update (float dt)
	{
		// 33-10 is 23, so this already runs at the starting TimeTilEnd of 10.
		if (this.Started && !this.Finished && this.TimeTilEnd <= (33-10))
		{
			int weightto = (int)Mathf.Floor(this.Jet.Weight);
			Score += (int)(1000f * Time.deltaTime);
			this.MainOutput = "CURRENT WEIGHT: " + weightto.ToString();
			this.TargetOutput = "TARGET WEIGHT: " + ((int)this.TargetWeight).ToString();
		}
		base.Update(dt);
	}
}
