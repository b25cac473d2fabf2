using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using AFramework;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Boots the game through the example's scene builder with a fresh save folder, and drives it as a
/// player does. Every test fails if the game's code threw.</summary>
public abstract class GameTest : IDisposable
{
    protected readonly string Folder = Path.Combine(Path.GetTempPath(), "ringgame-" + Guid.NewGuid().ToString("N"));
    protected Scene S;

    protected GameTest() { Boot(); }

    protected void Boot()
    {
        S = SceneBuilder.Boot(Folder);
        Engine.Frame();
    }

    public void Dispose()
    {
        if (Directory.Exists(Folder)) Directory.Delete(Folder, true);
        Assert.Empty(Engine.Exceptions);
    }

    protected static void Wait(float seconds) { Engine.Advance(seconds); }

    /// <summary>Past the logo, with level 1's ring ready.</summary>
    protected static void Start() { Wait(4f); }

    protected static void Tap()
    {
        Engine.Press(new Vector2(Screen.width / 2f, Screen.height / 3f));
        Engine.Advance(0.1f);
    }

    protected static RingManager Rings { get { return ManualSingletonMono<RingManager>.instance; } }
    protected static GameData Data { get { return GameData.instance; } }

    protected static Transform Holder
    {
        get
        {
            var holder = typeof(RingManager).GetField("mRingHolder", BindingFlags.Instance | BindingFlags.NonPublic);
            return ((GameObject)holder.GetValue(Rings)).transform;
        }
    }

    protected static List<Transform> Blocks(string tag)
    {
        var list = new List<Transform>();
        for (int i = 1; i < Holder.childCount; i++)
            if (Holder.GetChild(i).gameObject.activeSelf && Holder.GetChild(i).tag == tag) list.Add(Holder.GetChild(i));
        return list;
    }

    protected static bool Ahead(string tag, float reach)
    {
        return Blocks(tag).Any(b => Math.Abs(b.position.x) < reach);
    }

    protected static void WaitUntil(Func<bool> condition, float seconds = 12f)
    {
        for (int i = 0; i < seconds * 60 && !condition(); i++) Engine.Frame();
        Assert.True(condition());
    }

    protected static void TapWhen(Func<bool> condition)
    {
        WaitUntil(condition);
        Tap();
    }

    /// <summary>Taps when a block is lined up with the ball and no Dead block is near.</summary>
    protected static void TapToHit()
    {
        TapWhen(() => Rings.CanShoot && Ahead("Block", 0.25f) && !Ahead("Dead", 1f));
    }

    /// <summary>Restarts the current level, as skipping the revive choice does.</summary>
    protected void Restart()
    {
        S.IngameMenu.OnSkipClick();
        Wait(2f);
    }

    /// <summary>Clears each ring of the level in turn; the next level is loaded and ready after.</summary>
    protected static void ClearLevel()
    {
        int level = Data.CurrentGameLevel;
        while (Data.CurrentGameLevel == level)
        {
            WaitUntil(() => Rings.CanShoot || Data.CurrentGameLevel != level);
            if (Rings.CanShoot) Rings.DestroyRing();
        }
        WaitUntil(() => Rings.CanShoot);
    }
}
