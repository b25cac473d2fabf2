/*
 * Boots the game with a fresh save folder through the GameTest constructor, then plays it with the
 * shared helpers (Start, Tap, TapToHit, Wait, ClearLevel) and checks the HUD texts, the ring's
 * blocks under Holder, and the game's singletons. Some tests move straight to a later level by
 * calling CheatLevel and then Restart, which reloads the level just set. Disposal fails any test
 * in which the engine recorded an exception. Tests run one at a time because the singletons and
 * the Engine are static state that each test shares.
 */
using System.IO;
using System.Linq;
using AFramework;
using UnityEngine;
using Xunit;

/// <summary>One test a job, run as a player or a caller runs it.</summary>
public class JobTests : GameTest
{
    /// <summary>
    /// The logo exists right after boot and is gone after the four seconds that Start waits. Level
    /// 1's ring then shows 12 active blocks tagged "Block", counted by Blocks, which skips the
    /// holder's first child.
    /// </summary>
    [Fact]
    public void Start_ShowsLogoThenLoadsLevelOneAndPlays()
    {
        Assert.True(S.Logo != null);
        Start();
        Assert.True(S.Logo == null);
        Assert.Equal("Level 1", S.LevelText.text);
        Assert.Equal("0", S.ScoreText.text);
        Assert.Equal("Best: 0", S.BestText.text);
        Assert.True(S.IngameMenu.gameObject.activeSelf);
        Assert.Equal(12, Blocks("Block").Count);
        Assert.NotNull(Object.FindObjectOfType<BulletObject>());
    }

    /// <summary>
    /// TapToHit fires only when a block is within 0.25 of x = 0 and no Dead block is within 1. One
    /// hit removes two blocks, so 12 becomes 10 and the bar reads 2/12, about 0.167, checked to
    /// three decimals. The holder's first child ends with two active children.
    /// </summary>
    [Fact]
    public void Shoot_BreaksBlocksScoresAndRaisesTheCombo()
    {
        Start();
        TapToHit();
        Assert.Equal(10, Blocks("Block").Count);
        Assert.Equal("3", S.ScoreText.text);
        Assert.Equal(2f / 12f, S.ProgressBar.fillAmount, 3);
        Assert.Equal(2, Enumerable.Range(0, Holder.GetChild(0).childCount).Count(i => Holder.GetChild(0).GetChild(i).gameObject.activeSelf));
        Assert.Equal(1, Rings.CurrentCombo);
        Assert.True(S.ComboText.gameObject.activeInHierarchy);
        Assert.Equal("Combo x1", S.ComboText.text);

        // This tap waits for nothing, so the ball misses and the combo drops to 0. The combo text
        // is still showing 0.4 seconds later.
        Tap();
        Assert.Equal(0, Rings.CurrentCombo);
        Wait(0.4f);
        Assert.True(S.ComboText.transform.lossyScale.x > 0);
    }

    /// <summary>
    /// Level 1 has a single ring, so destroying it completes the level. That writes the "gamedata"
    /// file in the save folder and changes the skybox's _ColorHigh for level 2.
    /// </summary>
    [Fact]
    public void RingsAndLevels_EmptyRingsBringTheNextAndTheLastCompletesTheLevel()
    {
        Start();
        var colour = RenderSettings.skybox.GetColor("_ColorHigh");
        Rings.DestroyRing();
        Wait(1f);
        Assert.True(S.CompleteText.gameObject.activeInHierarchy && S.CompleteText.transform.lossyScale.x > 0);
        Assert.True(File.Exists(Path.Combine(Folder, "gamedata")));
        WaitUntil(() => Rings.CanShoot);
        Assert.Equal("Level 2", S.LevelText.text);
        Assert.NotEqual(colour, RenderSettings.skybox.GetColor("_ColorHigh"));

        // Once level 2's first ring is destroyed, the next ring has 11 normal blocks and one Dead
        // block.
        Rings.DestroyRing();
        Assert.Equal(11, Blocks("Block").Count);
        Assert.Single(Blocks("Dead"));
    }

    /// <summary>
    /// Level 4 builds three distinct ring shapes, and restarting it yields the same three in the
    /// same order. Level 5 is a boss level: it has four rings, the first three are drawn from the
    /// DifficultNormalBoss folder, and its boss intro animator is playing a clip.
    /// </summary>
    [Fact]
    public void RingsAndLevels_GeneratedLevelsRebuildTheSameShapesAndEveryFifthIsABoss()
    {
        Start();
        Data.CheatLevel(4);
        Restart();
        var shapes = GameManager.instance.CurrentConfig.RingData.Select(r => r.ShapeData).ToArray();
        Assert.Equal(3, shapes.Length);
        Assert.Equal(3, shapes.Distinct().Count());
        Restart();
        Assert.Equal(shapes, GameManager.instance.CurrentConfig.RingData.Select(r => r.ShapeData));

        ClearLevel();
        Assert.Equal("Level 5", S.LevelText.text);
        Assert.Equal(4, GameManager.instance.CurrentConfig.RingData.Length);
        var firstThree = Resources.LoadAll<RingShapeData>("ConfigShape/Random/DifficultNormalBoss/");
        Assert.All(GameManager.instance.CurrentConfig.RingData.Take(3), r => Assert.Contains(r.ShapeData, firstThree));
        Assert.NotEmpty(S.BossIntro.GetCurrentAnimatorClipInfo(0));
    }

    /// <summary>
    /// The tap right after a hit misses. Even with Time.timeScale at 0, the warning hides within
    /// 1.1 seconds and its alpha stays a number. At normal speed, the revive panel appears 1.5
    /// seconds after the miss.
    /// </summary>
    [Fact]
    public void Miss_ShowsTheWarningAndRevivesOnceByVideo()
    {
        Start();
        TapToHit();
        Tap();
        Assert.True(S.MissText.gameObject.activeInHierarchy);
        Assert.True(UIMIssWarning.instance.gameObject.activeSelf);
        Time.timeScale = 0;
        Wait(1.1f);
        Assert.False(UIMIssWarning.instance.gameObject.activeSelf);
        Assert.False(float.IsNaN(UIMIssWarning.instance.Left.color.a));
        Time.timeScale = 1;
        Wait(1.5f);
        Assert.True(S.RebornPanel.activeInHierarchy);

        // Reviving restores the score of 3 that was lost on the miss, counts one viewed ad and
        // gives a new ball.
        S.IngameMenu.OnRebornClick();
        Engine.Frame();
        Assert.Equal(3, Data.CurrentScore);
        Assert.Equal(1, AdsManager.instance.TotalAdsViewed);
        Assert.NotNull(Object.FindObjectOfType<BulletObject>());

        // A second miss offers no revive. The score resets, the main menu opens and the level is
        // rebuilt with its 12 blocks.
        TapToHit();
        Tap();
        Wait(1.5f);
        Assert.False(S.RebornPanel.activeInHierarchy);
        Assert.Equal(0, Data.CurrentScore);
        Assert.True(S.MainMenu.gameObject.activeSelf);
        Assert.Equal(12, Blocks("Block").Count);
    }

    /// <summary>
    /// Pausing removes the ball and swaps the in-game menu for the main menu. Pressing Play
    /// reverses both.
    /// </summary>
    [Fact]
    public void PauseAndPlay_PauseReturnsToTheMenuAndPlayGivesANewBall()
    {
        Start();
        S.IngameMenu.OnPauseClick();
        Engine.Frame();
        Assert.True(S.MainMenu.gameObject.activeSelf);
        Assert.False(S.IngameMenu.gameObject.activeSelf);
        Assert.Null(Object.FindObjectOfType<BulletObject>());

        S.MainMenu.OnPlayClick();
        Engine.Frame();
        Assert.True(S.IngameMenu.gameObject.activeSelf);
        Assert.NotNull(Object.FindObjectOfType<BulletObject>());
    }

    /// <summary>
    /// Clearing level 2 reaches level 3. That unlocks bullet 1, selects it and shows the unlock
    /// popup, and the ball in play becomes the rotating kind.
    /// </summary>
    [Fact]
    public void Bullets_ReachingLevelThreeUnlocksTheRotatingBall()
    {
        Start();
        Data.CheatLevel(2);
        Restart();
        ClearLevel();
        Assert.True(S.PopupPanel.activeInHierarchy);
        Assert.Equal("You have unlock new bullet!", S.PopupText.text);
        Assert.True(Data.IsBulletUnlocked(1));
        Assert.IsType<BulletRotateObject>(Object.FindObjectOfType<BulletObject>());

        // Selecting bullet 0 replaces the rotating ball. Selecting 7, an index with no bullet,
        // leaves the selection at 0.
        PopupUI.instance.OnCloseClick();
        Assert.False(S.PopupPanel.activeInHierarchy);
        Data.SelectBullet(0);
        Assert.IsNotType<BulletRotateObject>(Object.FindObjectOfType<BulletObject>());
        Data.SelectBullet(7);
        Assert.Equal(0, Data.GetSelectedBullet());
    }

    /// <summary>
    /// Quitting saves everything. Boot reuses the same Folder, so the second run loads what the
    /// first one saved. PlayCounter reads 2 because the game has booted twice, and the best score
    /// of 3 comes from the single hit.
    /// </summary>
    [Fact]
    public void SaveAndLoad_ProgressAdsAndSoundSurviveARestart()
    {
        Start();
        TapToHit();
        Data.CheatLevel(3);
        Data.AddMoney(5);
        ManualSingletonMono<SoundManager>.instance.SetMusicState(false);
        AdsManager.instance.OnAdsViewed();
        Engine.SendApplicationQuit();

        Boot();
        Start();
        Assert.Equal("Level 3", S.LevelText.text);
        Assert.Equal("Best: 3", S.BestText.text);
        Assert.Equal(5, Data.CurrentMoney);
        Assert.Equal(1, AdsManager.instance.TotalAdsViewed);
        Assert.False(ManualSingletonMono<SoundManager>.instance.MusicState);
        Assert.Equal(2, Data.PlayCounter);
    }

    /// <summary>
    /// Child 1 of the sound object records every clip it plays. The intro plays at boot, before
    /// Start. A hit plays FIRE plus the first fruit clip twice, once for each broken block. With
    /// SFX off, a further hit adds no clip.
    /// </summary>
    [Fact]
    public void Sound_EachEventPlaysItsClipAndTheSwitchSilencesThem()
    {
        var played = S.Sound.transform.GetChild(1).GetComponent<AudioSource>().playedClips;
        Assert.Contains(S.SFX[(int)SoundManager.SOUND_SFX.INTRO], played);
        Start();
        TapToHit();
        Wait(0.2f);
        Assert.Contains(S.SFX[(int)SoundManager.SOUND_SFX.FIRE], played);
        Assert.Equal(2, played.Count(c => c == S.FruitSFX[0]));

        ManualSingletonMono<SoundManager>.instance.SetSFXState(false);
        int count = played.Count;
        TapToHit();
        Assert.Equal(count, played.Count);
    }

    /// <summary>
    /// On level 4, LastAdsTime is -1 because no interstitial has been shown yet. Clearing level 4
    /// shows one. After the remove-ads purchase, neither a cleared level nor two restarts change
    /// the time of the last shown ad.
    /// </summary>
    [Fact]
    public void Ads_InterstitialAfterLevelsFromFourUnlessRemoved()
    {
        Start();
        Data.CheatLevel(4);
        Restart();
        Assert.Equal(-1f, AdsManager.instance.LastAdsTime);
        ClearLevel();
        Assert.True(AdsManager.instance.LastAdsTime > 0);

        AdsManager.instance.PurchaseRemoveAds();
        float shown = AdsManager.instance.LastAdsTime;
        ClearLevel();
        Restart();
        Restart();
        Assert.Equal(shown, AdsManager.instance.LastAdsTime);
    }

    /// <summary>
    /// The item is loaded at start. A purchase of the remove-ads item only takes effect once it is
    /// marked as paid.
    /// </summary>
    [Fact]
    public void RemoveAds_PurchaseFailsUnpaidAndRemovesAdsWhenPaid()
    {
        Start();
        Assert.True(IAPManager.instance.IsItemLoaded);
        IAPManager.instance.PurchaseItem(IAPManager.sRemoveAdsID);
        Assert.False(AdsManager.instance.IsAdsRemoved());

        OnePF.OpenIAB.MarkPaidForTest(IAPManager.sRemoveAdsID);
        IAPManager.instance.PurchaseItem(IAPManager.sRemoveAdsID);
        Assert.True(AdsManager.instance.IsAdsRemoved());
    }

    /// <summary>
    /// A spend larger than the balance of 10 is refused and leaves the balance alone. Spending 4
    /// then leaves 6. CheatLevel updates the level text at once.
    /// </summary>
    [Fact]
    public void WalletAndCheat_MoneyIsRefusedWhenShortAndTheLevelIsSet()
    {
        Start();
        Data.AddMoney(10);
        Assert.False(Data.UseMoney(11));
        Assert.True(Data.UseMoney(4));
        Assert.Equal(6, Data.CurrentMoney);
        Data.CheatLevel(9);
        Assert.Equal("Level 9", S.LevelText.text);
    }

    /// <summary>
    /// The ring turns toward lower z angles by 30 degrees in 0.5 seconds, checked to whole degrees.
    /// Adding 360 before the modulo keeps the difference positive when the angle wraps past 0.
    /// </summary>
    [Fact]
    public void Spin_TheRingTurnsByItsCurvesAndDestroyRingClearsIt()
    {
        Start();
        var before = Holder.eulerAngles.z;
        Wait(0.5f);
        Assert.Equal(30f, (before - Holder.eulerAngles.z + 360f) % 360f, 0);

        Rings.DestroyRing();
        Assert.Empty(Blocks("Block"));
        Assert.Equal(1f, S.ProgressBar.fillAmount);
    }

    /// <summary>
    /// The hit starts a camera shake and a score popup, and both end within a second. The break
    /// pieces outlast that second but are gone three seconds later, and the frame counter has drawn
    /// an "fps" label.
    /// </summary>
    [Fact]
    public void Effects_ShakePooledEffectsExplodeTrailFpsAndShapeTools()
    {
        Start();
        TapToHit();
        var shake = SingletonMono<CameraShake>.instance;
        Assert.True(shake.IsShaking());
        var score = Object.FindObjectOfType<ScoreTextEffect>();
        Wait(1f);
        Assert.False(shake.IsShaking());
        Assert.False(score.gameObject.activeSelf);
        Assert.NotNull(Object.FindObjectOfType<BreakObject>());
        Wait(3f);
        Assert.Null(Object.FindObjectOfType<BreakObject>());
        Assert.Contains("fps", GUI.lastLabel);
        var confetti = PoolManager.instance.GetConfettiFX();
        confetti.StartEffect();
        PoolManager.instance.RemoveAllConfettiFX();
        Assert.False(confetti.gameObject.activeSelf);

        // A pooled ring explosion deactivates itself within a second of playing.
        var explode = new GameObject("Explode");
        explode.AddComponent<SpriteRenderer>();
        var exploded = ObjectPool.GetPool(explode.AddComponent<RingExplodeEffect>()).GetObject();
        exploded.GetComponent<RingExplodeEffect>().Play(Vector3.zero);
        Wait(1f);
        Assert.False(exploded.gameObject.activeSelf);

        // After 0.1 seconds, the follower sits exactly on the ball's position.
        var follower = new GameObject("Follower").AddComponent<FollowTarget>();
        follower.SetTarget(Object.FindObjectOfType<BulletObject>().gameObject);
        Wait(0.1f);
        Assert.Equal(Object.FindObjectOfType<BulletObject>().transform.position, follower.transform.position);

        // Adding the shape editor gives the renderer the Cube material. After a validate and a
        // short wait, the mesh matches the chosen fruit type. A new ShapeGenerator deactivates its
        // object on the first frame.
        var shapeObject = new GameObject("Shape");
        shapeObject.AddComponent<MeshFilter>();
        shapeObject.AddComponent<MeshRenderer>();
        var editor = shapeObject.AddComponent<BlockShapeEditor>();
        Assert.Equal(Resources.Load<Material>("ConfigMaterial/Cube"), shapeObject.GetComponent<MeshRenderer>().sharedMaterial);
        editor.ShapeType = PrimitivePlus.PrimitivePlusType.Fruit_Orange;
        Engine.SendValidate(shapeObject);
        Wait(0.2f);
        Assert.Equal(Resources.Load<Mesh>("Meshes/Fruit_Orange"), shapeObject.GetComponent<MeshFilter>().sharedMesh);
        var generator = new GameObject("Generator").AddComponent<ShapeGenerator>();
        Engine.Frame();
        Assert.False(generator.gameObject.activeSelf);
    }
}
