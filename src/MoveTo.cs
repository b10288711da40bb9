/*
 * Timed action that moves the target to an absolute position, in local or world space,
 * interpolating from the position it has at Start.
 */
using System;
using UnityEngine;

public class MoveTo : IntervalAction
{

	Vector3 _dest;
	Vector3 _startPosition;
	Space _space;
	protected static Type _moveType = null;
    public MoveTo(Transform obj,Vector3 destination,TimeSpan timetoTake,Space space)
        : base(obj,timetoTake)
    {
        _space = space;
		_dest = destination;
		// The start position captured here is replaced in Start, so the position at the time the
		// action begins is the one used.
		if (space == Space.Self)
		{
			_startPosition = obj.localPosition;
		}
		else
		{
			_startPosition = obj.position;
		}
    }
    
    public override void Start(Transform obj)
    {
		if (_space == Space.Self)
        {
            _startPosition = obj.localPosition;
        }
        else
        {
            _startPosition = obj.position;
        }
        base.Start(obj);
    }
    public override void Stop(Transform obj)
    {
        
		// Snaps to the destination, because the last Update's fraction may fall short of 1.
		if (_space == Space.Self)
            obj.localPosition = _dest;
        else
            obj.position = _dest;
        base.Stop(obj);
    }
    public override void Update(TimeSpan dt,Transform spr)
    {
		// Example: 0.3 s of a 1.2 s move gives 0.25, so a move from (0,0,0) to (4,0,0) is at
		// (1,0,0).
		float fraction = (float)(_currentTime.TotalMilliseconds / _timeToTake.TotalMilliseconds);

		fraction = Mathf.Clamp(fraction, 0, 1);

		if (_space == Space.Self)
			spr.localPosition = Vector3.Lerp(_startPosition, _dest, fraction);
		else
			spr.position = Vector3.Lerp(_startPosition, _dest, fraction);
		
        base.Update(dt, spr);
    }
}
