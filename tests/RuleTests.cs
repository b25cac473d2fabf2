/*
 * Checks the rules under the player-facing behaviour. Some tests build GameData from JSON through
 * NewData, and some build RotateCurveInfo, RingShapeData, SaveGameManager and ObjectPool objects
 * directly. Others play the booted game along ad-failure, miss, timing and teardown paths.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using AFramework;
using PrimitivePlus;
using UnityEngine;
using Xunit;

/// <summary>The rules, branches and error paths the jobs rest on, and the mended faults.</summary>
public class RuleTests : GameTest
{
    /// <summary>
    /// Number of whole days from DateTime's zero date to today's local date.
    /// </summary>
    static int Today { get { return (int)(DateTime.Now.Date.Ticks / TimeSpan.TicksPerDay); } }

    /// <summary>
    /// A GameData loaded from the given JSON. An empty string gives the defaults of a new player.
    /// </summary>
    static GameData NewData(string saved)
    {
        var data = new GameData();
        data.SetData(saved);
        return data;
    }

    /// <summary>
    /// A reset moves the score of 5 into the best score and a backup, so restoring gives 5 again.
    /// Two resets in a row back up the 0 left by the first, so restoring then gives 0. A saved
    /// GameLevel of 0 loads as level 1.
    /// </summary>
    [Fact]
    public void GameData_ScoreBackupBestScoreAndFreshDefaults()
    {
        var data = NewData(string.Empty);
        Assert.Equal(1, data.CurrentGameLevel);
        Assert.True(data.IsBulletUnlocked(0));
        data.AddScore(5);
        data.ResetScore();
        Assert.Equal(0, data.CurrentScore);
        Assert.Equal(5, data.BestScore);
        data.RestoreScore();
        Assert.Equal(5, data.CurrentScore);
        data.ResetScore();
        data.ResetScore();
        data.RestoreScore();
        Assert.Equal(0, data.CurrentScore);
        Assert.Equal(1, NewData("{\"GameLevel\":0,\"UnlockedBullet\":[]}").CurrentGameLevel);
    }

    /// <summary>
    /// Going from level 2 to 3 unlocks bullet 1 and selects it. The bullet's requirement is then
    /// switched by reflection to two days played.
    /// </summary>
    [Fact]
    public void GameData_UnlocksByLevelAndByDaysPlayed()
    {
        var data = NewData(string.Empty);
        data.CheckUnlockBullet();
        Assert.False(data.IsBulletUnlocked(1));
        data.CheatLevel(2);
        data.IncreaseLevel();
        Assert.True(data.IsBulletUnlocked(1));
        Assert.Equal(1, data.GetSelectedBullet());

        var config = GlobalInfo.instance._BulletConfigData.Data[1];
        typeof(BulletConfig).GetField("_RequirementType", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(config, LockType.PlayDate);
        typeof(BulletConfig).GetField("_RequirementValue", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(config, 2);
        // For either saved day value, one check adds a play day, making 2 and unlocking the
        // bullet. A second check in the same run adds no further day.
        foreach (int savedDay in new[] { DateTime.Now.DayOfYear, Today - 365 })
        {
            var days = NewData("{\"CurrentDay\":" + savedDay + ",\"PlayDay\":1}");
            days.CheckIncreasePlayday(false);
            Assert.Equal(2, days.Playday);
            Assert.True(days.IsBulletUnlocked(1));
            days.CheckIncreasePlayday(false);
            Assert.Equal(2, days.Playday);
        }
    }

    /// <summary>
    /// JSON for an AnimationCurve that holds the same value from time 0 to time 1.
    /// </summary>
    static string Curve(float value)
    {
        return "{\"keys\":[{\"time\":0,\"value\":" + value + "},{\"time\":1,\"value\":" + value + "}]}";
    }

    /// <summary>
    /// The three flat curves give 1, 2 and 3, and the results come back negated. The first result
    /// shows the second curve was chosen. The step that crosses the end of a curve returns that
    /// curve's value, the next step uses the following curve, and after the third curve it wraps to
    /// the first. An empty RotateCurveInfo returns 0.
    /// </summary>
    [Fact]
    public void RotateCurve_LineNearWrapsAndMovesOnPastTheCurveEnd()
    {
        var info = JsonUtility.FromJson<RotateCurveInfo>("{\"_ChangeDirection\":false,\"_RotateBehavior\":\"LineNear\",\"_RotateCurves\":["
            + Curve(1) + "," + Curve(2) + "," + Curve(3) + "]}");
        info.ResetRuntimeInfo();
        info.ChoseRotateCurve();
        Assert.Equal(-2f, info.UpdateValue(0.5f));
        Assert.Equal(-2f, info.UpdateValue(0.6f));
        Assert.Equal(-3f, info.UpdateValue(1.1f));
        Assert.Equal(-1f, info.UpdateValue(0.1f));
        Assert.Equal(0f, new RotateCurveInfo().UpdateValue(1f));
    }

    /// <summary>
    /// There are two blocks but one material. Block 0 gets RedDead, block 1 falls back to Cube, and
    /// with no break materials the result is Invalid.
    /// </summary>
    [Fact]
    public void RingShape_ShortMaterialArraysFallBackToCubeAndInvalid()
    {
        var shape = ScriptableObject.CreateInstance<RingShapeData>();
        shape.SetData(Vector3.zero, new Vector3[2], new Vector3[2], new Vector3[2], new PrimitivePlusType[2], new[] { eBlockMaterial.RedDead }, null);
        Assert.Equal(eBlockMaterial.RedDead, shape.GetBlockMaterial(0));
        Assert.Equal(eBlockMaterial.Cube, shape.GetBlockMaterial(1));
        Assert.Equal(eBlockMaterial.Invalid, shape.GetBreakMaterial(0));
    }

    /// <summary>
    /// With nothing saved, Load returns the sound state to its default of music on. Save(true,
    /// false) writes no "sound" file. Save(false, true) writes the state, and Load brings the
    /// music-off value back.
    /// </summary>
    [Fact]
    public void SaveGameManager_NothingSavedGivesEmptyAndTheFlagsPickWhatIsSaved()
    {
        var sound = ManualSingletonMono<SoundManager>.instance;
        var store = new SaveGameManager();
        store.RegisterOptionalData("sound", sound);
        sound.SetMusicState(false);
        store.Load(false, true);
        Assert.True(sound.MusicState);

        sound.SetMusicState(false);
        store.Save(true, false);
        Assert.False(File.Exists(Path.Combine(Folder, "sound")));
        store.Save(false, true);
        sound.SetMusicState(true);
        store.Load(false, true);
        Assert.False(sound.MusicState);
    }

    /// <summary>
    /// The pool is primed with one object, but a second request still returns a new, distinct one.
    /// Returning an object deactivates it and detaches it from its parent, and the next request
    /// hands back that same object.
    /// </summary>
    [Fact]
    public void ObjectPool_ReusesGrowsAndTakesBackFromTheParent()
    {
        var prefab = new GameObject("Thing");
        prefab.SetActive(false);
        var pooled = prefab.AddComponent<BlockIndicatorObject>();
        ObjectPool.CachePool(pooled, 1);
        var pool = ObjectPool.GetPool(pooled);
        var first = pool.GetObject();
        var second = pool.GetObject();
        Assert.True(first.gameObject.activeSelf);
        Assert.NotSame(first, second);

        var parent = new GameObject("Parent").transform;
        first.transform.SetParent(parent);
        first.ReturnToPool();
        Assert.False(first.gameObject.activeSelf);
        Assert.Equal(0, parent.childCount);
        Assert.Same(first, pool.GetObject());
    }

    /// <summary>
    /// Without a video to offer, a miss skips the revive panel and goes to the main menu. A revive
    /// click then restores no score and counts no ad.
    /// </summary>
    [Fact]
    public void Ads_WithNoVideoAMissRestartsAndReviveCountsAsDeclining()
    {
        DAP.VideoAd.Fill = false;
        AdsManager.instance.RequestVideo();
        Start();
        TapToHit();
        Tap();
        Wait(1.5f);
        Assert.False(S.RebornPanel.activeInHierarchy);
        Assert.True(S.MainMenu.gameObject.activeSelf);

        S.MainMenu.OnPlayClick();
        TapToHit();
        S.IngameMenu.OnRebornClick();
        Assert.Equal(0, Data.CurrentScore);
        Assert.Equal(0, AdsManager.instance.TotalAdsViewed);
    }

    /// <summary>
    /// A failed play leaves no video being watched and loads another one. The revive restores no
    /// score and counts no ad.
    /// </summary>
    [Fact]
    public void Ads_AVideoThatFailsToPlayCountsAsDecliningAndTheNextIsLoaded()
    {
        DAP.VideoAd.PlayError = 1;
        Start();
        TapToHit();
        Tap();
        Wait(1.5f);
        S.IngameMenu.OnRebornClick();
        Assert.False(AdsManager.instance.IsWatchingVideoAds());
        Assert.True(AdsManager.instance.IsVideoAvaiable());
        Assert.Equal(0, Data.CurrentScore);
        Assert.Equal(0, AdsManager.instance.TotalAdsViewed);
    }

    /// <summary>
    /// Level 2's second ring holds a Dead block. Tapping while it is lined up counts as a miss and
    /// breaks the ball.
    /// </summary>
    [Fact]
    public void Miss_ADeadBlockBreaksTheBall()
    {
        Start();
        Data.CheatLevel(2);
        Restart();
        WaitUntil(() => Rings.CanShoot);
        Rings.DestroyRing();
        TapWhen(() => Rings.CanShoot && Ahead("Dead", 0.2f));
        Assert.True(S.MissText.gameObject.activeInHierarchy);
        Assert.NotNull(UnityEngine.Object.FindObjectOfType<BreakObject>());
    }

    /// <summary>
    /// Destroying both rings of level 2 fills the bar to 1, even though the second ring holds a
    /// Dead block.
    /// </summary>
    [Fact]
    public void Fault_ProgressReachesOneOnALevelWithADeadBlock()
    {
        Start();
        Data.CheatLevel(2);
        Restart();
        WaitUntil(() => Rings.CanShoot);
        Rings.DestroyRing();
        WaitUntil(() => Rings.CanShoot);
        Rings.DestroyRing();
        Assert.Equal(1f, S.ProgressBar.fillAmount);
    }

    /// <summary>
    /// With sleepTimeout set to 1, the first tap after Start scores nothing and the next one scores
    /// 3.
    /// </summary>
    [Fact]
    public void Fault_WithASleepTimeoutATapAfterItIsDroppedAndTheNextFires()
    {
        Screen.sleepTimeout = 1;
        Start();
        TapToHit();
        Assert.Equal(0, Data.CurrentScore);
        TapToHit();
        Assert.Equal(3, Data.CurrentScore);
    }

    /// <summary>
    /// Restarting the effect 0.7 seconds in replaces the first run. Its callback never fires, and
    /// the object is still active 1.4 seconds after the first start.
    /// </summary>
    [Fact]
    public void Fault_ASecondMissEffectIsNotCutShortByTheFirst()
    {
        var miss = S.MissText.transform.parent.GetComponent<MissTextEffect>();
        bool firstCalled = false;
        miss.StartEffect(() => firstCalled = true, 0);
        Wait(0.7f);
        miss.StartEffect(null, 0);
        Wait(0.7f);
        Assert.False(firstCalled);
        Assert.True(miss.gameObject.activeSelf);
    }

    /// <summary>
    /// With the HUD and the game manager destroyed, scoring and pressing Play raise nothing, which
    /// Dispose checks. The old score text keeps "0" and the main menu stays open.
    /// </summary>
    [Fact]
    public void Fault_ADestroyedHudAndGameManagerLetGoOfTheEvents()
    {
        Start();
        S.IngameMenu.OnPauseClick();
        UnityEngine.Object.Destroy(S.ScoreText.transform.parent.gameObject);
        UnityEngine.Object.Destroy(S.Game.gameObject);
        Engine.Frame();
        Data.AddScore(5);
        S.MainMenu.OnPlayClick();
        Assert.Equal("0", S.ScoreText.text);
        Assert.True(S.MainMenu.gameObject.activeSelf);
    }
}
