/*
 * Timed action that ramps the EngineThrust of the target's FlightControls from a start value to an
 * end value. Stop sets the end value exactly.
 */
using System;
using UnityEngine;

public class EngineAction : IntervalAction
{
    private float EndThrust = 0;
    private float StartThrust = 0;


    private FlightControls Jet;
    public EngineAction(Transform obj, float startThrust, float endThrust,TimeSpan timetoTake)
        : base(obj,timetoTake)
    {
        StartThrust = startThrust;
        EndThrust = endThrust;
    }

    public override void Start(Transform obj)
    {
        Jet = obj.GetComponent<FlightControls>();
        Jet.EngineThrust = StartThrust;
        base.Start(obj);
    }

    public override void Stop(Transform obj)
    {
        Jet.EngineThrust = EndThrust;
        base.Stop(obj);
    }

    public override void Update(TimeSpan dt, Transform spr)
    {
        // Example: 1 s into a 4 s interval from 0 to 100 gives a fraction of 0.25, so the thrust
        // is 25.
        float fraction = (float)(_currentTime.TotalMilliseconds / _timeToTake.TotalMilliseconds);
        fraction = Mathf.Clamp(fraction, 0, 1);
        Jet.EngineThrust = StartThrust + fraction * (EndThrust - StartThrust);
        base.Update(dt, spr);
    }
}
