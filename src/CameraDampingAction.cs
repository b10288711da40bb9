/*
 * Timed action that ramps the damping of a ChaseCamera on the target from a start value to an end
 * value over the interval.
 */
using System;
using UnityEngine;

public class CameraDampingAction : IntervalAction
{
    private float EndDamp = 0;
    private float StartDamp = 0;


    private ChaseCamera ChaseCam;
    public CameraDampingAction(Transform obj, float startDamp, float endDamp, TimeSpan timetoTake)
        : base(obj, timetoTake)
    {
        StartDamp = startDamp;
        EndDamp = endDamp;
    }

    public override void Start(Transform obj)
    {
        ChaseCam = obj.GetComponent<ChaseCamera>();
        ChaseCam.damping = StartDamp;
        base.Start(obj);
    }

    public override void Stop(Transform obj)
    {
        // Sets the exact end value, because Update reads the elapsed time before this frame's
        // delta is added and can stop short of the end.
        ChaseCam.damping = EndDamp;
        
        base.Stop(obj);
    }

    public override void Update(TimeSpan dt, Transform spr)
    {
        // Example: 0.5 s into a 2 s interval with start 1 and end 5 gives a fraction of 0.25, so
        // damping is 1 + 0.25 * 4 = 2.
        float fraction = (float)(_currentTime.TotalMilliseconds / _timeToTake.TotalMilliseconds);
        fraction = Mathf.Clamp(fraction, 0, 1);
        ChaseCam.damping = StartDamp + fraction * (EndDamp - StartDamp);
        
        
        base.Update(dt, spr);
    }
}
