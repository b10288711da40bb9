/*
 * Checks GameData's stored scores and mission unlocking, and the Animator's per-transform step
 * queues. Components go on fresh GameObjects after Engine.Reset, and time advances in fixed 0.1 s
 * frames, so timings can be counted in frames.
 */
using System;
using UnityEngine;
using Xunit;

/// <summary>GameData's score keeping and unlock chain, and the Animator's queued steps.</summary>
public class ScriptTests
{
    static GameData NewData()
    {
        Engine.Reset();
        return new GameObject("GameData").AddComponent<GameData>();
    }

    [Fact]
    public void SetScoreKeepsTheBestAndLoadScoresReadsItBack()
    {
        GameData data = NewData();
        // Score and stars keep their best separately: 900 with 2 stars, then 400 with 3, leaves
        // 900 and 3 at index 4.
        data.SetScore(MissionInfo.MissionID.Combat2, 900, 2);
        data.SetScore(MissionInfo.MissionID.Combat2, 400, 3);
        data.SetScore(MissionInfo.MissionID.Recon1, 50, 0);
        Assert.Equal(900, data.Scores[4]);
        Assert.Equal(3, data.Stars[4]);

        // A second GameData, made without another reset, gets the saved values through LoadScores;
        // Recon1 reads back at index 0 and unplayed missions read 0.
        GameData loaded = new GameObject("Other").AddComponent<GameData>();
        loaded.LoadScores();
        Assert.Equal(new[] { 50, 0, 0, 0, 900, 0, 0, 0, 0, 0 }, loaded.Scores);
        Assert.Equal(3, loaded.Stars[4]);
    }

    [Fact]
    public void EachChainOpensItsFirstLevelAndTheNextOnceTheLastHasAStar()
    {
        GameData data = NewData();
        foreach (var id in new[] { MissionInfo.MissionID.Recon1, MissionInfo.MissionID.Combat1, MissionInfo.MissionID.Transport1 })
            Assert.True(data.IsLevelUnlocked(id));
        foreach (var id in new[] { MissionInfo.MissionID.Recon2, MissionInfo.MissionID.Combat2, MissionInfo.MissionID.Transport3, MissionInfo.MissionID.FreeFly })
            Assert.False(data.IsLevelUnlocked(id));
        // A star on a chain's latest level opens the next: Transport1 opens Transport2 only, and
        // Combat3 needs Combat2 starred as well as Combat1.
        data.SetScore(MissionInfo.MissionID.Transport1, 10, 1);
        Assert.True(data.IsLevelUnlocked(MissionInfo.MissionID.Transport2));
        Assert.False(data.IsLevelUnlocked(MissionInfo.MissionID.Transport3));
        data.SetScore(MissionInfo.MissionID.Combat1, 10, 1);
        data.SetScore(MissionInfo.MissionID.Combat2, 10, 1);
        data.SetScore(MissionInfo.MissionID.Recon1, 10, 2);
        Assert.True(data.IsLevelUnlocked(MissionInfo.MissionID.Combat3));
        Assert.True(data.IsLevelUnlocked(MissionInfo.MissionID.Recon2));
        Assert.False(data.IsLevelUnlocked(MissionInfo.MissionID.Recon3));
    }

    static Animator NewAnimator()
    {
        Engine.Reset();
        // Clears the static Instance left by an earlier test before the new Animator is added.
        Animator.Instance = null;
        return new GameObject("Animator").AddComponent<Animator>();
    }

    static void Frames(int n) { for (int i = 0; i < n; i++) Engine.Frame(0.1f); }

    [Fact]
    public void StepsOnOneTransformRunInTurnAndOnTwoSideBySide()
    {
        Animator a = NewAnimator();
        Transform one = new GameObject("one").transform, two = new GameObject("two").transform;
        // After 7 frames two is at its target while one is still at x 0; by 13 one reaches x 10,
        // and the callback queued behind it fires between frames 14 and 16.
        a.WaitFor(one, 0.5f);
        a.MoveBy(one, new Vector3(10, 0, 0), Space.Self, 0.5f);
        a.MoveBy(two, new Vector3(0, 4, 0), Space.Self, 0.5f);
        int calls = 0;
        a.Callback(one, () => calls++);
        Frames(7);
        Assert.Equal(0, one.localPosition.x);
        Assert.Equal(new Vector3(0, 4, 0), two.localPosition);
        Frames(6);
        Assert.Equal(new Vector3(10, 0, 0), one.localPosition);
        Assert.Equal(0, calls);
        Frames(3);
        Assert.Equal(1, calls);
        Assert.False(a.HasActions(one));
    }

    [Fact]
    public void ScaleRotateAndColourEndExactlyAtTheirTargets()
    {
        Animator a = NewAnimator();
        Transform t = new GameObject("t").transform;
        PackedSprite sprite = t.gameObject.AddComponent<PackedSprite>();
        a.ScaleTo(t, new Vector3(3, 2, 1), 0.35f);
        a.RotateTo(t, Quaternion.Euler(0, 90, 0), Space.Self, 0.35f);
        a.ColorTo(t, new Color(0.2f, 0.4f, 0.6f, 0.8f), 0.35f);
        // Twenty frames are 2 s, well past 0.35 s; exact equality means each step must end on its
        // target value.
        Frames(20);
        Assert.Equal(new Vector3(3, 2, 1), t.localScale);
        Assert.Equal(Quaternion.Euler(0, 90, 0), t.localRotation);
        Assert.Equal(new Color(0.2f, 0.4f, 0.6f, 0.8f), sprite.color);
    }
}
