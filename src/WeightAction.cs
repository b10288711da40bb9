/*
 * Timed action that raises the Weight of the target's FlightControls by a set amount, ramping
 * linearly from the weight it has at Start.
 */
using System;
using UnityEngine;

public class WeightAction : IntervalAction
{
    private float EndWeight = 0;
    private float StartWeight = 0;


    private FlightControls Jet;
    public WeightAction(Transform obj, float increaseBy, TimeSpan timetoTake)
        : base(obj, timetoTake)
    {
        // Holds the increase until Start turns it into the starting weight.
        StartWeight = increaseBy;
        Jet = obj.GetComponent<FlightControls>();
    }

    public override void Start(Transform obj)
    {
        // Example: a weight of 100 with an increase of 20 gives an end of 120 and a start of 100.
        EndWeight = Jet.Weight + StartWeight;
        StartWeight = Jet.Weight;
        
        base.Start(obj);
    }

    public override void Stop(Transform obj)
    {
        base.Stop(obj);
    }

    public override void Update(TimeSpan dt, Transform spr)
    {
        float fraction = (float)(_currentTime.TotalMilliseconds / _timeToTake.TotalMilliseconds);
        
        // Example: a quarter of the way through gives 100 + 20 * 0.25 = 105.
        float w = StartWeight + (EndWeight - StartWeight) * fraction;
        Jet.Weight = w;
        base.Update(dt, spr);
    }
}
