/*
 * Timed action that interpolates the target's local scale from its value at Start to a
 * destination, then sets the destination exactly in Stop.
 */
using System;
using UnityEngine;

public class ScaleTo : IntervalAction
{

	Vector3 _dest;
	Vector3 _startScale;
	
    public ScaleTo(Transform obj,Vector3 destination,TimeSpan timetoTake)
        : base(obj,timetoTake)
    {
        
		_dest = destination;
		
    }
    
    public override void Start(Transform obj)
    {
		
        _startScale = obj.localScale;
        
        base.Start(obj);
    }
    public override void Stop(Transform obj)
    {
        obj.localScale = _dest;
		base.Stop(obj);
    }
    public override void Update(TimeSpan dt,Transform spr)
    {
        // A zero duration skips interpolation and avoids dividing by zero; the first Update
        // completes the action, and Stop sets the scale.
        if (_timeToTake.TotalMilliseconds > 0)
        {
            float fraction = (float)(_currentTime.TotalMilliseconds / _timeToTake.TotalMilliseconds);

            fraction = Mathf.Clamp(fraction, 0, 1);

		
            // Example: halfway from (1,1,1) to (3,3,3) gives (2,2,2).
            spr.localScale = Vector3.Lerp(_startScale, _dest, fraction);
        }
		base.Update(dt,spr);
    }
}
