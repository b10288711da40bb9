/*
 * Timed action that moves the target by an offset, in local or world space, starting from where
 * the target stands when Start runs.
 */
using System;
using UnityEngine;

public class MoveBy : IntervalAction
{

	Vector3 _dest;
	Vector3 _startPosition;
	Space _space;
	protected static Type _moveType = null;
    public MoveBy(Transform obj,Vector3 amount,TimeSpan timetoTake,Space space)
        : base(obj,timetoTake)
    {
        _space = space;
		_dest = amount;
	}
    
    public override void Start(Transform obj)
    {
		if (_space == Space.Self)
        {
            _startPosition = obj.localPosition;
			// Turns the offset into an absolute target, e.g. a start of (1,0,0) with an offset of
			// (0,2,0) gives (1,2,0).
			_dest = _startPosition + _dest;
		}
        else
        {
            _startPosition = obj.position;
			_dest = _startPosition + _dest;
		}
        base.Start(obj);
    }
    public override void Stop(Transform obj)
    {
        
		// Snaps to the target, because the last Update's fraction is based on time before the
		// final delta and can fall short of 1.
		if (_space == Space.Self)
            obj.localPosition = _dest;
        else
            obj.position = _dest;
        base.Stop(obj);
    }
    public override void Update(TimeSpan dt,Transform spr)
    {
		// A zero duration skips interpolation and avoids dividing by zero; the first Update
		// completes the action, and Stop then places the target.
		if (_timeToTake.TotalMilliseconds != 0)
        {
            float fraction = (float)(_currentTime.TotalMilliseconds / _timeToTake.TotalMilliseconds);

            fraction = Mathf.Clamp(fraction, 0, 1);

            if (_space == Space.Self)
                spr.localPosition = Vector3.Lerp(_startPosition, _dest, fraction);
            else
                spr.position = Vector3.Lerp(_startPosition, _dest, fraction);
		}	
        base.Update(dt, spr);
    }
}
