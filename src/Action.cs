/*
 * Base for the steps that Animator runs in order for one Transform: Start is called on the first
 * frame, then Update on each later frame, and Stop once Completed reads true. Subclasses override
 * these hooks and call the base versions.
 */
using System;
using UnityEngine;

public abstract class Action
{
    protected Action(Transform obj)
    {
        _transform = obj;
    }
    protected bool _started;

    protected bool _dead;
    #region Properties
    protected Transform _transform;
    /// <summary>
    /// Starts true, so an action without a duration ends on the first Update after Start.
    /// IntervalAction replaces this with a time check.
    /// </summary>
    protected bool _completed = true;

    public virtual Transform Transform
    {
        set { _transform = value; }
        get { return _transform; }
    }
    public virtual bool Dead
    {
        get { return _dead; }
        set { _dead = value; }
    }
    public virtual bool Started
    {
        get { return _started; }
        set { _started = true; }
    }
    public virtual bool Completed
    {
        get { return _completed; }
        set { _completed = value; }
    }
    #endregion
    #region Methods
    public virtual void Start(Transform spr)
    {
        _started = true;
        _transform = spr;
    }
    public virtual void Stop(Transform obj)
    {
        _dead = true;
    }
    public virtual void Update(TimeSpan dt, Transform obj)
    {
    }
    #endregion
}
