/*
 * Plays both scenes through Scene.Load and Scene.Tap and checks the results: the carousel, the
 * chosen controls, firing onto the ground, a firework's timing and clean-up, saved currency and
 * locks, buying, unlocking, timed rewards and the time format. xUnit makes a new instance per
 * test, so the constructor resets the shared statics the tests change, deletes the saved prefs and
 * captures console output, which Said reads and clears.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine's statics are shared, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test loads its scene afresh through example/'s Scene, as the start does.
public class GameTests
{
    readonly StringWriter output = new StringWriter();

    public GameTests()
    {
        // Load saves and restores whatever Console.Out is, so after a load the engine's lines go
        // to output again.
        Console.SetOut(output);
        // Deletes PlayerPrefs.txt in the working directory, so no currency or unlock carries over
        // from another test.
        PlayerPrefs.DeleteAll();
        SystemInfo.supportsGyroscope = false;
        Input.gyro = new Gyroscope();
        AdMob.nextVideoWatched = false;
    }

    static void Tap(Scene scene, string commands)
    {
        foreach (string command in commands.Split(',')) scene.Tap(command);
    }

    // What the engine printed since the last call.
    string Said()
    {
        string said = output.ToString();
        output.GetStringBuilder().Clear();
        return said;
    }

    static Fuse3D Place(Scene scene, int item)
    {
        // Copies a prefab to the origin without firing; the copy has no parent, so its scripts
        // wake at once.
        return ((GameObject)UnityEngine.Object.Instantiate(scene.prefabs[item], new Vector3(), Quaternion.identity)).GetComponent<Fuse3D>();
    }

    [Theory, InlineData("Epic"), InlineData("LAB")]
    public void CarouselWrapsAtBothEndsAndShowsOneEntryAtATime(string name)
    {
        Scene scene = Scene.Load(name);
        Tap(scene, "left");
        // One left from item 0 wraps to item 4, with every other entry hidden.
        Assert.Equal(new[] { 4 }, Enumerable.Range(0, 5).Where(i => scene.items[i].activeSelf));
        Tap(scene, "right");
        Assert.Equal(new[] { 0 }, Enumerable.Range(0, 5).Where(i => scene.items[i].activeSelf));
        Tap(scene, "controls");
        Assert.True(scene.select.controlContainer.activeSelf);
        Tap(scene, "play,back");
        Assert.True(scene.select.selectContainer.activeSelf);
        Assert.False(scene.select.gameContainer.activeSelf);
    }

    [Theory, InlineData("Epic"), InlineData("LAB")]
    public void LoadEnablesTheChosenControls(string name)
    {
        Scene scene = Scene.Load(name);
        Tap(scene, "controls");
        // With no gyroscope, the gyro button is expected to be off screen and the gyro label
        // shown.
        Assert.Equal("gyro is not on screen", scene.Tap("gyro"));
        Assert.True(scene.gyroChecker.gyroLabel.activeSelf);
        Tap(scene, "play");
        Assert.True(scene.gyroChecker.touchScript.enabled);
        Assert.False(scene.gyroChecker.gyroScript.enabled);

        // Set before reloading, so the scripts see the gyroscope when they start.
        SystemInfo.supportsGyroscope = true;
        scene = Scene.Load(name);
        Assert.False(scene.gyroChecker.gyroLabel.activeSelf);
        Tap(scene, "controls,gyro,play,look 0 0");
        Assert.True(scene.gyroChecker.gyroScript.enabled && Input.gyro.enabled);
        Assert.False(scene.gyroChecker.touchScript.enabled);
        Input.gyro.attitude = Quaternion.Euler(30, 0, 0);
        // "look 0 0" levelled the camera; the 0.1 s wait lets the enabled GyroController turn it
        // to the 30-degree attitude before fire.
        Tap(scene, "wait 0.1,fire");
        Assert.Contains("instantiated", Said());
        Engine.Quit();
        Assert.False(Input.gyro.enabled);
    }

    [Theory, InlineData("Epic"), InlineData("LAB")]
    public void LoadOpensTheShownItemInTheGameView(string name)
    {
        Scene scene = Scene.Load(name);
        scene.select.SwitchRight();
        scene.select.Load();
        Assert.Same(scene.prefabs[1], scene.game.currentGameItemPrefab);
        Assert.True(scene.game.scene3D.activeSelf && scene.select.gameContainer.activeSelf && scene.select.JoyStick.activeSelf);
        Assert.False(scene.select.selectContainer.activeSelf);
        Tap(scene, "joystick-off");
        Assert.False(scene.select.JoyStick.activeSelf);
    }

    [Theory, InlineData("Epic"), InlineData("LAB")]
    public void FirePlacesTheItemOnTheMaskedLayersWithin10Units(string name)
    {
        Scene scene = Scene.Load(name);
        Tap(scene, "controls,play,fire");
        // Pitched 30 degrees from 2 units up, the ray meets the ground after 2 / sin 30° = 4
        // units, 4 × cos 30° ≈ 3.46 ahead.
        Assert.Contains("instantiated Firework0(Clone) at (0.00, 0.00, 3.46)", Said());
        // Pitched 10 degrees, the ground is 2 / sin 10° ≈ 11.5 units away, past 10; pitched up, it
        // is never met; with only layer 9 in the mask, even the 30-degree fire finds nothing.
        Tap(scene, "look 0 10,fire,look 0 -30,fire");
        scene.game._layerMask = (LayerMask)(1 << 9);
        Tap(scene, "look 0 30,fire");
        Assert.DoesNotContain("instantiated", Said());
    }

    [Theory, InlineData("Epic"), InlineData("LAB")]
    public void FireworkExplodesAfterItsTimerPaysItsMultiplierAndIsGoneAfter15Seconds(string name)
    {
        Scene scene = Scene.Load(name);
        scene.game.Open(3);
        scene.game.SpawnFirework();
        // The timer ends between 4.9 and 5.2 seconds: there is no boom after 49 frames, and the
        // fuse loop has stopped after 3 more.
        Tap(scene, "wait 4.9");
        Assert.DoesNotContain("boom", Said());
        Tap(scene, "wait 0.3");
        Assert.Contains("loop fuse stopped", Said());
        Assert.Equal(2, scene.rewards.currency);
        // Removal comes between 14.9 and 15.1 seconds after the spawn, with no second payment.
        Tap(scene, "wait 9.7");
        Assert.DoesNotContain("destroyed", Said());
        Tap(scene, "wait 0.2");
        Assert.Contains("destroyed Firework3(Clone)", Said());
        Assert.Equal(2, scene.rewards.currency);
    }

    /// <summary>
    /// For kind i % 3 of prefab i, a Firework hides the wick, a FireworkOff both, and a Petard the
    /// body.
    /// </summary>
    [Theory, InlineData(0, true, false), InlineData(1, true, true), InlineData(2, false, true)]
    public void ExplosionHidesWickAndBodyByPetardType(int item, bool wickHidden, bool bodyHidden)
    {
        Scene scene = Scene.Load("Epic");
        Fuse3D fuse = Place(scene, item);
        Tap(scene, "wait 5.1");
        Assert.True(fuse.effectObject.activeSelf);
        Assert.Equal(wickHidden, !fuse.wickObject.activeSelf);
        Assert.Equal(bodyHidden, !fuse.bodyObject.activeSelf);
        fuse.KillObject();
        Assert.False(fuse.gameObject);
    }

    [Fact]
    public void LevelResetterStopsParticlesAtResetTimeTimesStartLifetimeAndReplaysThemAtTheEnd()
    {
        Scene scene = Scene.Load("Epic");
        ParticleSystem particles = Place(scene, 0).effectObject.GetComponent<ParticleSystem>();
        // The explosion comes at about 5 s, and the particles stop 3 s later (resetTime 2 ×
        // startLifetime 1.5), so they are still playing at 7.9 s and stopped by 8.1 s.
        Tap(scene, "wait 5.1,wait 2.8");
        Assert.True(particles.isPlaying);
        Tap(scene, "wait 0.2");
        Assert.False(particles.isPlaying);
        Tap(scene, "wait 5.2");
        Assert.True(particles.isPlaying);
    }

    [Fact]
    public void CurrencyIsSavedAndLoadedAndClearPrefsOnStartStartsFromNothing()
    {
        Scene scene = Scene.Load("Epic");
        scene.rewards.AddCurrency(3, 3);
        Assert.Equal("6", scene.rewards.currencyLabel.text);
        Assert.Equal(6, PlayerPrefs.GetInt("shopcurrency"));
        scene.rewards.lockItems[0].Unlock();
        scene = Scene.Load("Epic");
        Assert.Equal("6", scene.rewards.currencyLabel.text);
        Assert.True(scene.rewards.lockItems[0].available);
        // clearPrefsOnStart is set in the inspector callback, before the controller wakes.
        scene = Scene.Load("Epic", loading => loading.rewards.clearPrefsOnStart = true);
        Assert.Equal("0", scene.rewards.currencyLabel.text);
        Assert.DoesNotContain(scene.rewards.lockItems, item => item.available);
    }

    [Fact]
    public void LockItemsAreNumberedPricedAndShownWithOneGlobalLockAtATime()
    {
        Scene scene = Scene.Load("Epic");
        // Items 1 to 4 are numbered 2 to 5; the Shop ones, items 1 and 3, cost 3000 and 4750.
        Assert.Equal(new[] { 2, 3, 4, 5 }, scene.rewards.lockItems.Select(item => item.itemIndex));
        Assert.Equal(new[] { 3000, 4750 }, scene.rewards.lockItems.Where(item => item.typeLock == TypeOfLock.Shop).Select(item => item.price));
        Tap(scene, "right,buy");
        Assert.Equal("currency 0 | multiplier 1.25 | price 3000 | buy -3000 | free in 0m:00s | video in 0m:00s", scene.Labels());
        Tap(scene, "no,right");
        Assert.True(scene.rewards.simpleLockUI.activeSelf);
        Assert.False(scene.rewards.shopLockUI.activeSelf);
        Tap(scene, "right,right");
        // With item 4 shown, setting item 1 is expected to leave item 4 current and to log "2
        // GlobalLocks".
        scene.rewards.SetLockItem(scene.rewards.lockItems[0]);
        Assert.Same(scene.rewards.lockItems[3], scene.rewards.currentLockItem);
        Assert.Contains("2 GlobalLocks", Said());
        scene = Scene.Load("Epic", loading =>
        {
            // Five more Shop items are made during the inspector call, while the root is inactive,
            // so they wake with the scene. Left from item 0 then shows item 9, priced 11500.
            GameObject[] items = loading.items.Concat(Enumerable.Range(5, 5).Select(i => new GameObject("Item" + i))).ToArray();
            for (int i = 5; i < items.Length; i++)
            {
                items[i].transform.parent = items[0].transform.parent;
                items[i].SetActive(false);
                LockItem item = items[i].AddComponent<LockItem>();
                item.typeLock = TypeOfLock.Shop;
                loading.rewards.lockItems.Add(item);
            }
            loading.select.selectItems = items;
        });
        Tap(scene, "left");
        Assert.Equal("currency 0 | price 11500 | free in 0m:00s | video in 0m:00s", scene.Labels());
    }

    [Fact]
    public void SimpleLockUnlocksOnlyByAWatchedVideo()
    {
        Scene scene = Scene.Load("Epic");
        // Item 2 has a Simple lock; yes with no watched video denies, closes the dialog and leaves
        // the item locked.
        Tap(scene, "right,right,unlock,yes");
        Assert.Contains("sound deny", Said());
        Assert.False(scene.rewards.lockItems[1].available || scene.rewards.simpleLockDialogUI.activeSelf);
        Assert.True(scene.rewards.simpleLockUI.activeSelf);
        Tap(scene, "left,right,unlock");
        // Only the next video request counts as watched; AdMob clears the flag on use.
        AdMob.nextVideoWatched = true;
        Tap(scene, "yes");
        Assert.True(scene.rewards.lockItems[1].available);
        Assert.False(scene.rewards.simpleLockUI.activeSelf);
        Assert.True(Scene.Load("Epic").rewards.lockItems[1].available);
    }

    [Fact]
    public void ShopLockIsBoughtWithEnoughCurrencyAndRaisesTheVideoReward()
    {
        Scene scene = Scene.Load("Epic");
        scene.rewards.AddCurrency(2999);
        // 2999 is one short of item 1's price, 3000. The test expects the dialog to stay open
        // after the refusal and taps yes again.
        Tap(scene, "right,buy,yes");
        Assert.Contains("sound deny", Said());
        Assert.False(scene.rewards.lockItems[0].available);
        scene.rewards.AddCurrency(1);
        Tap(scene, "yes");
        Assert.True(scene.rewards.lockItems[0].available);
        Assert.Equal(0, scene.rewards.currency);
        Assert.Equal(2500, scene.rewards.videoRewardAmount);
        scene = Scene.Load("Epic");
        Assert.True(scene.rewards.lockItems[0].available);
        Assert.Equal(2500, scene.rewards.videoRewardAmount);
    }

    [Fact]
    public void FreeRewardPaysAQuarterOnceAWaitAndVideoRewardOnlyAWatchedVideo()
    {
        Scene scene = Scene.Load("Epic");
        Tap(scene, "free");
        Assert.Contains("reward +500", scene.Labels());
        // Free pays 500; while its 300-second wait runs, another tap opens no dialog.
        Tap(scene, "yes,free");
        Assert.Equal(500, scene.rewards.currency);
        Assert.Equal("5m:00s", scene.free.timerLabel.text);
        Assert.False(scene.rewards.rewardDialogUI.activeSelf);
        Tap(scene, "wait 300,free");
        Assert.True(scene.rewards.rewardDialogUI.activeSelf);
        // An unwatched video pays nothing; a watched one pays 2500 − 500 = 2000 more.
        Tap(scene, "no,video,yes");
        Assert.Equal(500, scene.rewards.currency);
        AdMob.nextVideoWatched = true;
        Tap(scene, "video,yes");
        Assert.Equal(2500, scene.rewards.currency);
        Assert.Equal("10m:00s", scene.video.timerLabel.text);
    }

    /// <summary>
    /// 3725 s is 1 h 2 m 5 s, shown as hours and minutes; 125.7 s is 2 m 5.7 s, shown as minutes
    /// and whole seconds.
    /// </summary>
    [Theory, InlineData(3725f, "1h:02m"), InlineData(125.7f, "2m:05s")]
    public void SecondsToTimeOverAndUnderAnHour(float seconds, string time)
    {
        Assert.Equal(time, RewardedVideoController.SecondsToTime(seconds));
    }

    [Fact]
    public void ControllerTurnsItselfOffWhenAdMobDoesNotUseRewardedVideo()
    {
        Scene scene = Scene.Load("Epic", loading => loading.adMob.useRewardBasedVideo = false);
        Assert.False(scene.rewards.gameObject.activeSelf);
    }
}
