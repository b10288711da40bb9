/*
 * Timed action that sets the target's FlightControls AutoPilotAngle to -40 in Start and to -5 in
 * Stop. Stop uses the component fetched in Start, so Start must run first.
 */
using System;
using UnityEngine;

public class AltitudeAction : IntervalAction
{
    FlightControls Jet;
    public AltitudeAction(Transform obj, float angleRise, TimeSpan timetoTake)
        : base(obj, timetoTake)
    {

    }

    public override void Start(Transform obj)
    {
        Jet = obj.GetComponent<FlightControls>();
        Jet.AutoPilotAngle = -40;
        
        base.Start(obj);
    }

    public override void Stop(Transform obj)
    {
        Jet.AutoPilotAngle = -5;
        base.Stop(obj);
    }

    public override void Update(TimeSpan dt, Transform spr)
    {
        base.Update(dt, spr);
    }
}
