/*
 * Timed action that rolls the target toward a set angle using physics torque. Autopilot on the
 * target's FlightControls is off for the interval and back on in Stop, and each Update pushes the
 * rigidbody by the remaining angle.
 */
using System;
using UnityEngine;

public class RollAction : IntervalAction
{
    private float RollAngle = 0;

    private FlightControls Jet;
    public RollAction(Transform obj, float targetAngle, TimeSpan timetoTake)
        : base(obj, timetoTake)
    {
        RollAngle = targetAngle;
    }

    public override void Start(Transform obj)
    {
        Jet = obj.GetComponent<FlightControls>();
        Jet.AutoPilot = false;
        base.Start(obj);
    }
    
    public override void Stop(Transform obj)
    {
        Jet.AutoPilot = true;
        base.Stop(obj);
    }

    public override void Update(TimeSpan dt, Transform spr)
    {
        // The difference to the target is wrapped into -180 to 180, so the torque takes the short
        // way round.
        float change = RollAngle - Jet.Roll;
        // Example: a target of 170 with a current roll of -170 gives 340, which wraps to -20.
        if(change < -180)
        {
            change += 360;
        }
        if(change > 180)
        {
            change -= 360;
        }

        // Torque about the local forward axis is proportional to the remaining angle, e.g. 20
        // degrees gives 0.2. It shrinks as the roll nears the target.
        Jet.rigidbody.AddRelativeTorque(Vector3.forward * change * 0.01f);
        // Adds a second torque about the negative local right axis, scaled by ElevatorRate times
        // 0.1.
        Jet.rigidbody.AddRelativeTorque(-Vector3.right * Jet.ElevatorRate * 0.1f);
        base.Update(dt, spr);
    }
}
