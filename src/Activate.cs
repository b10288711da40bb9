/*
 * Instant action that switches on the target's game object in Start, with all its children when
 * recursive is set. Completed stays true, so it ends on the next frame.
 */
using System;
using UnityEngine;

public class Activate : Action
{
	
	#region Properties
	private bool _recursive;

	#endregion
	
	public Activate(Transform spr, bool recursive)
        : base(spr)
    { _recursive = recursive; }

    public override void Start(Transform spr)
    {
		
		
        if(_recursive)
            spr.gameObject.SetActiveRecursively(true);
        else
            spr.gameObject.active=true;
			
		base.Start(spr);
		
		
    }
    public override void Stop(Transform obj)
    {
		
        
        base.Stop(obj);
    }

}
