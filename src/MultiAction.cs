/*
 * Runs several child actions on one target at once. Start starts every child. Update advances each
 * child that is neither completed nor dead and stops it as soon as it completes. The group counts
 * as complete when no started child is still running, and Stop then stops any child that reports
 * itself incomplete. The constructor is protected, so groups are built only through subclasses.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class MultiAction : Action
{
    protected static Type _multiType = null;

    private List<Action> _actions = new List<Action>();

    #region Properties
    public override bool Completed
    {
        get
        {
            // Prevents the group from reading as complete before Start, which matters because the
            // base value is true.
            if(!Started)
            {
                return false;
            }
            for (int i = 0; i < _actions.Count; i++)
            {
                Action action = _actions[i];
                // A child that was never started does not hold the group back.
                if (action.Started && !action.Completed)
                {
                    return false;
                }
            }
            return true;
        }
    }
    public override bool Started
    {
        get
        {
            return base.Started;
        }
        set
        {
            base.Started = value;
        }
    }
    public override bool Dead
    {
        get
        {
            return base.Dead;
        }
        set
        {
            base.Dead = value;
            // Passes the dead flag to every child so that Update skips them, and clears the
            // started flag, so Completed then reads false.
            for (int i = 0; i < _actions.Count; i++)
            {
                _actions[i].Dead = value;
            }
            _started = false;
        }
    }
    #endregion

    protected MultiAction(Transform obj, Action[] actions)
        : base(obj)
    {
        for (int i = 0; i < actions.Length; i++)
        {
            Action action = actions[i];
            _actions.Add(action);
        }
    }
    public override void Start(Transform obj)
    {
        for (int i = 0; i < _actions.Count; i++)
        {
            Action action = _actions[i];
            action.Start(obj);
        }
        base.Start(obj);
    }
    public override void Stop(Transform obj)
    {
        for (int i = 0; i < _actions.Count; i++)
        {
            Action action = _actions[i];
            if(!action.Completed)
            {
                action.Stop(obj);
            }
        }
        base.Stop(obj);
    }
    public override void Update(TimeSpan dt, Transform spr)
    {
        for (int i = 0; i < _actions.Count; i++)
        {
            Action action = _actions[i];
            // Dead children are frozen where they are, and their Stop is not called here.
            if (!action.Completed && !action.Dead)
            {
                action.Update(dt, spr);
                // The child is stopped in the same frame it completes, so its end value applies at
                // once. The Completed check in Stop keeps it from being stopped a second time.
                if(action.Completed)
                    action.Stop(spr);
            }
        }
        base.Update(dt, spr);
    }
}
