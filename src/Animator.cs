/*
 * Keeps a queue of actions for each Transform and runs them from Update. Actions queued for the
 * same Transform play one after another, while different Transforms advance side by side. The
 * helper methods turn a duration in seconds into a TimeSpan and append the new action through the
 * shared Instance. Each frame, the head of every queue is either started, or updated and then
 * stopped and removed once Completed. A queue left empty is dropped.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class Animator : MonoBehaviour
{
    /// <summary>
    /// Set by the first Animator to wake; later instances only log a warning, and every helper
    /// queues onto this first one.
    /// </summary>
    public static Animator Instance = null;
    private Dictionary<Transform, List<Action>> Actions = new Dictionary<Transform, List<Action>>();
    public void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            Debug.Log("WARNING: More than one instance of animator created");
        }
    }
    public void AddAction(Action a)
    {
        List<Action> acts;
        // The key is the Transform given to the action's constructor. Each Start, Update and Stop
        // call receives that same Transform.
        if (!Actions.TryGetValue(a.Transform, out acts))
        {
            Actions[a.Transform] = new List<Action>();
        }
        Actions[a.Transform].Add(a);
    }

    public void ClearActions(Transform t)
    {
        // Drops the whole queue without calling Stop on any of its actions, so their end values
        // and callbacks never run.
        Actions.Remove(t);
    }

    public bool HasActions(Transform t)
    {
        return Actions.ContainsKey(t);
    }

    public void WaitFor(Transform trans, float time)
    {
        // A bare IntervalAction changes nothing and just delays the actions queued after it, e.g.
        // WaitFor 2 then Callback fires the delegate about two seconds later.
        var act = new IntervalAction(trans, TimeSpan.FromSeconds(time));
        Instance.AddAction(act);
    }

    public void MoveBy(Transform trans, Vector3 pos, Space s, float time)
    {
        var act = new MoveBy(trans, pos, TimeSpan.FromSeconds(time), s);
        Instance.AddAction(act);
    }
    public void MoveTo(Transform trans, Vector3 pos, Space s, float time)
    {
        var act = new MoveTo(trans, pos, TimeSpan.FromSeconds(time), s);
        Instance.AddAction(act);
    }
    public void ColorTo(Transform trans, Color col, float time)
    {
        var act = new ColorTo(trans, col, TimeSpan.FromSeconds(time));
        Instance.AddAction(act);
    }

    public void DeActivate(Transform trans, bool recursive)
    {
        var act = new DeActivate(trans, recursive);
        Instance.AddAction(act);
    }

    public void ScaleTo(Transform trans, Vector3 endScale, float time)
    {
        var act = new ScaleTo(trans, endScale, TimeSpan.FromSeconds(time));
        Instance.AddAction(act);

    }


    public void Activate(Transform trans, bool recursive)
    {
        var act = new Activate(trans, recursive);
        Instance.AddAction(act);
    }
    public void RotateTo(Transform trans, Quaternion rotation, Space space, float time)
    {
        var act = new RotateTo(trans, rotation, TimeSpan.FromSeconds(time), space);
        Instance.AddAction(act);
    }

    public void Callback(Transform trans, CallBackAction.NotifyDelegate del)
    {
        var act = new CallBackAction(trans, del);
        Instance.AddAction(act);
    }
    /// <summary>
    /// Snapshot of the keys, because the loop removes entries from Actions while it runs.
    /// </summary>
    static List<Transform> Keys = new List<Transform>();
    private void Update()
    {
        Keys.Clear();
        foreach (var pair in Actions)
        {
            Keys.Add(pair.Key);
        }
        for (int i = 0; i < Keys.Count; i++)
        {
            var nextActions = Actions[Keys[i]];
            if (nextActions.Count > 0)
            {
                // An action does no Update on the frame it starts, so its time begins counting on
                // the next frame.
                if (!nextActions[0].Started)
                {
                    nextActions[0].Start(Keys[i]);
                }
                else
                {
                    nextActions[0].Update(TimeSpan.FromSeconds(Time.smoothDeltaTime), Keys[i]);
                    if (nextActions[0].Completed)
                    {
                        
                        // Stop is called before removal, and the next action in the queue starts
                        // on the following frame.
                        nextActions[0].Stop(Keys[i]);
                        nextActions.RemoveAt(0);
                        if (nextActions.Count == 0)
                        {
                            Actions.Remove(Keys[i]);
                        }
                    }
                }
            }
            else
            {
                Actions.Remove(Keys[i]);
                continue;
            }
        }
    }
}
