/*
 * Timed action that fades a PackedSprite's color from its color at Start to a target color. Stop
 * applies the target color exactly.
 */
using System;
using UnityEngine;

public class ColorTo : IntervalAction
{

    Color _dest;
    Color _startColor;
    PackedSprite _spr;
    public ColorTo(Transform obj, Color destination, TimeSpan timetoTake)
        : base(obj, timetoTake)
    {
        // The sprite is looked up here, on the constructor's Transform, so a missing sprite only
        // logs a warning at this point.
        _spr = obj.GetComponent<PackedSprite>();
        if (_spr == null)
        {
            Debug.Log("WARNING COLORING A TRANSFORM THAT IS NOT A PACKED SPRITE!!!!!!");
        }
        _dest = destination;
    }

    public override void Start(Transform obj)
    {
        _startColor = _spr.color;
        
        base.Start(obj);
    }
    public override void Stop(Transform obj)
    {
        _spr.color = _dest;
        _spr.SetColor(_dest);
        base.Stop(obj);
    }
    public override void Update(TimeSpan dt, Transform spr)
    {

        float fraction = (float)(_currentTime.TotalMilliseconds / _timeToTake.TotalMilliseconds);
        // Color.Lerp clamps the fraction to 0..1 itself. Halfway through, the result is the
        // average of the start and target colors.
        _spr.SetColor(Color.Lerp(_startColor, _dest, fraction));
        base.Update(dt, spr);
    }
}
