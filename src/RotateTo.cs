/*
 * Timed action that turns the target to a set rotation, in local or world space, by spherical
 * interpolation from its rotation at Start. Stop snaps to the exact rotation.
 */
using System;
using UnityEngine;

public class RotateTo : IntervalAction
{

    Quaternion _dest;
	Quaternion _startRotation;
	Space _space;

    public RotateTo(Transform obj, Quaternion destination, TimeSpan timetoTake, Space space)
        : base(obj,timetoTake)
    {
        _space = space;
        _dest = destination;
	
	}
    
    public override void Start(Transform obj)
    {
		if (_space == Space.Self)
        {
            _startRotation = obj.localRotation;
        }
        else
        {
            _startRotation = obj.rotation;
        }
        base.Start(obj);
    }
    public override void Stop(Transform obj)
    {
        
		// Applies the exact destination, because the last Update's fraction can fall short of 1.
		if (_space == Space.Self)
            obj.localRotation = _dest;
        else
            obj.rotation = _dest;
        base.Stop(obj);
    }
    public override void Update(TimeSpan dt,Transform spr)
    {
		// Example: 0.5 s of a 1 s turn gives 0.5, so Slerp returns the rotation halfway along the
		// shortest arc.
		float fraction = (float)(_currentTime.TotalMilliseconds / _timeToTake.TotalMilliseconds);

       	fraction = Mathf.Clamp(fraction, 0, 1);

		if (_space == Space.Self)
			spr.localRotation = Quaternion.Slerp(_startRotation, _dest, fraction);
		else
			spr.rotation = Quaternion.Slerp(_startRotation, _dest, fraction);
		
		base.Update(dt,spr);
		
		
    }
}
