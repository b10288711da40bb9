/*
 * Instant action that calls the given delegate in Stop. When queued behind other actions on the
 * same Transform, it fires once those actions have finished.
 */
using System;
using UnityEngine;

public class CallBackAction : Action
{
	protected static Type _callbackType = null;
	private NotifyDelegate _delegate;
	public CallBackAction(Transform spr, NotifyDelegate callback)
        : base(spr)
    {
        _delegate = callback;
    }

    public override void Start(Transform spr)
    {
        base.Start(spr);
    }
    public override void Stop(Transform obj)
    {
        _delegate.Invoke();
        base.Stop(obj);
    }

    public delegate void NotifyDelegate();

}
