/*
 * Action that lasts a fixed time. Once started, each Update adds the frame's delta to the elapsed
 * time, and Completed reads true as soon as that time reaches the duration. Used on its own, it is
 * a plain wait.
 */
using System;
using UnityEngine;

public class IntervalAction : Action
{
	protected static Type _intervalType = null;
	protected TimeSpan _timeToTake;
    protected TimeSpan _currentTime;

    public IntervalAction(Transform obj,TimeSpan a)
        : base(obj)
    {
        _timeToTake = a;
    }
    #region Properties
    public override bool Completed
    {
        get
        {
            // A zero duration is already complete, so the first Update after Start finishes it.
            return _currentTime>=_timeToTake;
        }
    }
    #endregion
    public override void Update(TimeSpan dt, Transform obj)
    {
        if (_started)
        {
            _currentTime += dt;
        }
        base.Update(dt, obj);
    }
}
