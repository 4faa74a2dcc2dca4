/*
 * Drives the game as a player would, through Example.start and Example.command, and captures all
 * console output so each test can assert on the lines printed for scenes, sounds, analytics, ads
 * and URLs. Per test, the constructor points PlayerPrefs at a path with no file behind it, seeds
 * UnityEngine.Random with 7 and fixes the platform and app identifier, and Dispose puts the
 * console back and deletes the file. Parallel runs are switched off because the redirected
 * console, PlayerPrefs.file and Engine.liveObjects are all static. The play helper loads a scene
 * and then hands its commands to run, which clears the captured text first. The returned string
 * therefore holds only what those commands printed. The lookup helpers search Engine.liveObjects
 * by name or by component.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each job driven as a player drives it: the example's scenes and commands, with fresh saved
/// preferences and the printed effects read back.
/// </summary>
public class GameTests : IDisposable
{
    readonly StringWriter output = new StringWriter();
    readonly TextWriter console = Console.Out;

    public GameTests()
    {
        // GetTempFileName creates a file only to reserve a unique path; deleting it straight away
        // means the first read finds no saved preferences at all.
        PlayerPrefs.file = Path.GetTempFileName();
        File.Delete(PlayerPrefs.file);
        Console.SetOut(output);
        // A fixed seed makes every draw from UnityEngine.Random repeat across runs, so exact
        // counts such as the spawn totals below stay stable.
        UnityEngine.Random.InitState(7);
        // The store-page test relies on these: Android with this identifier is expected to give
        // the Play Store link ending in id=com.example.test.
        Application.platform = RuntimePlatform.Android;
        Application.identifier = "com.example.test";
    }

    public void Dispose()
    {
        Console.SetOut(console);
        File.Delete(PlayerPrefs.file);
    }

    string play(string scene, params string[] commands)
    {
        // Whatever the scene prints while it starts is thrown away, because run clears the buffer
        // before the commands run.
        Example.start(scene);
        return run(commands);
    }

    string run(params string[] commands)
    {
        output.GetStringBuilder().Clear();
        foreach (string c in commands)
            Example.command(c);
        return output.ToString();
    }

    /// <summary>
    /// Takes components of type T from every live object in order and returns the first that passes
    /// where, or null for a class type when none does; with no filter the first one found wins.
    /// </summary>
    static T find<T>(Func<T, bool> where = null) =>
        Engine.liveObjects.SelectMany(o => o.GetComponents<T>()).FirstOrDefault(where ?? (t => true));

    static GameObject named(string name) => Engine.liveObjects.FirstOrDefault(o => o.name == name);
    /// <summary>
    /// Fails with a null reference when no live object has that name.
    /// </summary>
    static string text(string name) => named(name).GetComponent<Text>().text;
    static ManPlayer player => find<ManPlayer>(m => m.enabled);
    /// <summary>
    /// The first enabled ManAI that is still alive, so after a kill this points at another fighter
    /// or is null.
    /// </summary>
    static ManAI ai => find<ManAI>(m => m.enabled && m.isAlive());

    [Fact]
    public void DailyRewardIsOfferedAndCollectedOnceADay()
    {
        play("Start");
        Assert.NotNull(named("reward"));
        Assert.Null(named("collected"));
        string said = run("tap collectReward");
        // The first collection counts as day 1 and pays 100 coins.
        Assert.Contains("analytics: umeng 67 dayCount=1", said);
        Assert.Equal(100, Data.getCoins());
        Assert.Null(named("reward"));

        play("Start");
        Assert.Null(named("reward"));

        // Backdating the last collection with a count of 4 shows four collected marks, and this
        // collection takes the coins from 100 to 1300, a payment of 1200.
        PlayerPrefs.SetString("collect_date", "2000-1-1");
        PlayerPrefs.SetInt("collect_count", 4);
        play("Start");
        Assert.Equal(4, Engine.liveObjects.Count(o => o.name == "collected"));
        run("tap collectReward");
        Assert.Equal(1300, Data.getCoins());
        // Even with the date backdated again, no reward is offered after that collection.
        PlayerPrefs.SetString("collect_date", "2000-1-1");
        play("Start");
        Assert.Null(named("reward"));
    }

    [Fact]
    public void StartMenuSetsTheModeAndTheBackKeyShowsTheExitAd()
    {
        Assert.Contains("scene: CharacterSelect", play("Start", "tap oneEndless"));
        Assert.True(Data.isLastPlayEndless());
        Assert.Contains("sound: Sounds/click", play("Start", "tap onePlayer"));
        Assert.False(Data.isLastPlayEndless());
        // Tapping back from the one-player choice is expected to print no music line.
        Assert.DoesNotContain("music:", run("tap back"));
        Assert.Contains("ad: the exit ad shows", play("Start", "key escape"));
        Assert.Contains("scene: Options", play("Start", "tap options"));
    }

    [Fact]
    public void BrowsingFightersWrapsBothWays()
    {
        // Left from the first fighter wraps round to the last, Giant, which is locked at 5000
        // coins; right wraps back to Rookie, which is unlocked from the start.
        play("CharacterSelect", "tap leftCharacter");
        Assert.Equal("Giant", text("manName"));
        Assert.Equal("UNLOCK\n5000 COINS", text("Text"));
        run("tap rightCharacter");
        Assert.Equal("Rookie", text("manName"));
        Assert.NotNull(named("select"));
        // Rookie's attack bar is expected to be 4/9 full, compared to three decimal places.
        Assert.Equal(4 / 9f, named("attackValue").GetComponent<Image>().fillAmount, 3);
    }

    [Fact]
    public void UnlockingAFighterNeedsEnoughCoins()
    {
        // Boxer is one step right of Rookie; with 0 coins the unlock tap does nothing and only
        // fighter 0 stays unlocked.
        play("CharacterSelect", "tap rightCharacter", "tap unlockCharacter");
        Assert.NotNull(named("unlockCharacter"));
        Assert.Equal(new[] { 0 }, Data.getUnlockedCharacters());

        // With 600 coins the unlock leaves 100, so Boxer costs 500, and the unlock button gives
        // way to select.
        Data.updateCoins(600);
        string said = run("tap unlockCharacter");
        Assert.Contains("analytics: facebook character_unlock character=Boxer", said);
        Assert.Equal("100", text("coins"));
        Assert.Null(named("unlockCharacter"));
        Assert.NotNull(named("select"));
        // Browsing away and back still offers select, so the unlock holds beyond the current view.
        run("tap leftCharacter", "tap rightCharacter");
        Assert.NotNull(named("select"));
    }

    [Fact]
    public void SelectingAFighterGoesOnToTheModePlayedLast()
    {
        // Fighter 2, two steps right of Rookie, is unlocked first so that select can go ahead; the
        // endless flag then sends select to OneEndless.
        Data.unlockCharacter(2);
        Data.setLastPlayEndless(true);
        play("CharacterSelect", "tap rightCharacter", "tap rightCharacter", "tap select");
        Assert.Equal("OneEndless", Engine.scene);
        Assert.Equal("Knight", player.character.name);
        Assert.Equal("Knight", text("namePlayer"));

        Data.setLastPlayEndless(false);
        // With endless off, select opens the level scene, and the current level is expected to be
        // 3, the level just unlocked.
        Data.unlockLevel(3);
        play("CharacterSelect", "tap select");
        Assert.Equal(OneLevelMode.getSceneName(), Engine.scene);
        Assert.Equal(3, Data.getLevelCurrent());
    }

    [Fact]
    public void CoinCheatPaysFromTheTenthTap()
    {
        // Nine taps leave the coins at 0; the tenth and eleventh taps together bring them to 2000,
        // and the coin label follows.
        play("CharacterSelect", Enumerable.Repeat("tap addCoin", 9).ToArray());
        Assert.Equal(0, Data.getCoins());
        run("tap addCoin", "tap addCoin");
        Assert.Equal(2000, Data.getCoins());
        Assert.Equal("2000", text("coins"));
    }

    [Fact]
    public void PrepareScreenShowsTheFighterAndLeadsOn()
    {
        Data.saveCharacterPlayer1(3);
        play("PrepareOne");
        Assert.Equal("Ninja", text("name"));
        Assert.Equal("Character/man3", named("man").GetComponent<Image>().overrideSprite.name);
        Assert.Contains("scene: CharacterSelect", run("tap changeCharacter"));
        // Leaving for fighter select stores PrepareOne under character_select_path.
        Assert.Equal("PrepareOne", PlayerPrefs.GetString("character_select_path", ""));
        Assert.Contains("scene: LevelSelect", play("PrepareOne", "tap selectLevel"));
        Assert.Contains("scene: Start", play("PrepareOne", "tap back"));
        Data.unlockLevel(5);
        // Continue in level mode opens OneLevel_gaint with the current level at 5; with the
        // endless flag set it opens OneEndless instead.
        Assert.Contains("scene: OneLevel_gaint", play("PrepareOne", "tap continueGame"));
        Assert.Equal(5, Data.getLevelCurrent());
        Data.setLastPlayEndless(true);
        Assert.Contains("scene: OneEndless", play("PrepareOne", "tap continueGame"));
    }

    [Fact]
    public void LevelSelectPagesAndLocks()
    {
        play("LevelSelect");
        // The first page has no previous-page button, and two pages are built under
        // levelPageParent.
        Assert.Null(named("prePage"));
        Assert.Equal(2, named("levelPageParent").transform.childCount);
        run("tap nextPage");
        Assert.Equal(1, find<PageView>().currentPageIndex);
        Assert.Null(named("nextPage"));
        run("tap nextPage", "tap prePage");
        Assert.Equal(0, find<PageView>().currentPageIndex);
        // The ninth to twelfth level buttons in live-object order carry the labels 9 to 12.
        Assert.Equal(new[] { "9", "10", "11", "12" }, Engine.liveObjects.Where(o => o.name == "level").Skip(8)
            .Select(o => o.transform.Find("Text").GetComponent<Text>().text));

        // Level 2 is still locked, so tapping it stays on LevelSelect.
        run("tap 2");
        Assert.Equal("LevelSelect", Engine.scene);
        // The button labelled 2 leads to current level 1 and shows the 2 stars saved for level 1,
        // so Data counts levels from 0 while the labels count from 1.
        Data.unlockLevel(7);
        OneLevelMode.saveLevelStar(1, 2);
        play("LevelSelect");
        Assert.Equal(1, find<PageView>().currentPageIndex);
        Assert.Equal(2, Engine.liveObjects.Count(o => o.name.StartsWith("star") && o.GetComponent<Image>().overrideSprite.name == "UI/star"));
        run("tap 2");
        Assert.Equal(OneLevelMode.getSceneName(), Engine.scene);
        Assert.Equal(1, Data.getLevelCurrent());
    }

    [Fact]
    public void LevelModeReadsItsLevelsClampsAndUnlocks()
    {
        Assert.Equal(12, OneLevelMode.getLevelCount());
        // getConfig clamps its index: -1 gives the first level and 99 gives the very object stored
        // for index 11, the last of 12.
        LevelConfig first = OneLevelMode.getConfig(-1);
        Assert.Equal(new Vector3(-7, 0, 0), first.playerConfig.pos);
        Assert.Equal(new Vector3(7, 0, 0), first.aiConfig.Single().pos);
        LevelConfig last = OneLevelMode.getConfig(99);
        Assert.Same(OneLevelMode.getConfig(11), last);
        Assert.Equal(new[] { new Vector3(5, 4, 0), new Vector3(5, -4, 0), new Vector3(11, 0, 0) }, last.aiConfig.Select(a => a.pos));
        Assert.True(last.aiConfig[0].BaseHp > first.aiConfig[0].BaseHp && last.aiConfig[0].AttackChance > first.aiConfig[0].AttackChance);

        // The unlocked level only rises: unlocking 2 after 4 leaves 4.
        OneLevelMode.unlockLevel(4);
        OneLevelMode.unlockLevel(2);
        Assert.Equal(4, OneLevelMode.getUnlockedLevel());
        OneLevelMode.saveLevelStar(4, 3);
        Assert.Equal(3, OneLevelMode.getLevelStar(4));
        // A level with no saved stars reads 0.
        Assert.Equal(0, OneLevelMode.getLevelStar(5));
    }

    [Fact]
    public void JoystickDrivesThePlayerWithTheKnobInItsCircle()
    {
        // A drag of 300 to the right holds the knob at 100, the edge of its circle, and the pad
        // becomes half visible.
        play("OneEndless", "drag 300 0");
        Assert.Equal(new Vector3(100, 0, 0), named("contollerDot").transform.localPosition);
        Assert.Equal(0.5f, named("contoller").GetComponent<Image>().color.a);
        float x = player.transform.position.x;
        // One second of holding is expected to carry the player more than 3 units to the right.
        run("wait 1");
        Assert.True(player.transform.position.x > x + 3);
        Camera cam = Camera.main;
        // The camera sits at the x midpoint of player and AI, and its size never drops below 5.
        Assert.Equal((player.transform.position.x + ai.transform.position.x) / 2, cam.transform.position.x, 3);
        Assert.True(cam.orthographicSize >= 5);
        run("release");
        Assert.Equal(0, named("contoller").GetComponent<Image>().color.a);
        // Example.command rejects a drag given words instead of numbers and prints can't do.
        Assert.Equal("can't do: drag up", run("drag up").Trim());
    }

    [Fact]
    public void WeaponHitDamagesShowsTheEffectAndPaysCoinsAndCombos()
    {
        play("OneEndless");
        // Setting both HP and its base to 100 makes damage read as points and the slider as HP /
        // 100.
        ai.HP = ai.HP_BASE = 100;
        // A weapon on the head takes 15 HP and pays 10 coins; the slider shows 85 / 100 = 0.85.
        string said = run("hit player.weaponAttack ai.head");
        Assert.Contains("sound: Sounds/collision15", said);
        Assert.Equal(85, ai.HP);
        Assert.NotNull(named("headKick"));
        Assert.Equal(0.85f, named("HPSliderAI").GetComponent<Image>().fillAmount, 3);
        Assert.Equal(10, Data.getCoins());

        // A weapon on the body takes 10 HP and pays 5 coins, and this second hit in a row adds
        // combo_coin_init.
        run("hit player.weaponAttack ai.body");
        Assert.Equal(75, ai.HP);
        Assert.NotNull(named("bodyKick"));
        Assert.Equal("2 COMBO", text("comboTip"));
        Assert.Equal(10 + 5 + AttackCoin.combo_coin_init, Data.getCoins());

        // A body attack on the head takes 15 more (75 to 60), and this third hit adds 5 plus
        // combo_coin_increase to the total; 3.5 seconds later the AI's bar, the combo tip and the
        // kick effect are gone.
        run("hit player.bodyAttack ai.head", "wait 3.5");
        Assert.Equal(60, ai.HP);
        Assert.Equal(20 + AttackCoin.combo_coin_init + AttackCoin.combo_coin_increase, Data.getCoins());
        Assert.Null(named("HPSliderAIObj"));
        Assert.Null(named("comboTip"));
        Assert.Null(named("headKick"));
    }

    [Fact]
    public void AIChoosesItsActionsAndDies()
    {
        play("OneEndless");
        ManAI man = ai;
        man.HP = 100;
        // With both chances at 100, a hit on the AI is expected to send its weapon to negative x.
        man.attackChance = 100;
        man.weaponAttackChance = 100;
        Rigidbody2D weapon = man.weapons[0].weapon;
        weapon.velocity = Vector2.zero;
        run("hit player.body ai.head");
        Assert.True(weapon.velocity.x < 0);

        // An attack chance of -1 with weapon defend at 100 is expected to send the weapon to
        // positive x instead.
        man.attackChance = -1;
        man.weaponDefendChance = 100;
        weapon.velocity = Vector2.zero;
        run("hit player.body ai.head");
        Assert.True(weapon.velocity.x > 0);

        // A weapon hit at 1 HP kills the AI and turns its head collider off, so a further hit
        // finds nothing; two seconds later the object is destroyed, tests false and is gone from
        // the camera's list.
        man.HP = 1;
        run("hit player.weaponAttack ai.head");
        Assert.False(man.isAlive());
        Assert.False(man.transform.Find("head").GetComponent<FightCollider>().active);
        Assert.Equal("nothing to hit", run("hit player.weaponAttack ai.head").Trim());
        run("wait 2");
        Assert.False(man);
        Assert.DoesNotContain(man.gameObject, Camera.main.GetComponent<CameraResize>().manEntity);
    }

    [Fact]
    public void EndlessSpawnsAfterEachKillAndHealsThePlayer()
    {
        play("OneEndless");
        // A kill at 50 HP heals the player by 5 to 55, and the bar shows 0.55.
        player.HP = 50;
        run("hit player.weaponAttack ai.head");
        Assert.Equal(55, player.HP);
        Assert.Equal(0.55f, named("HPSliderPlayer").GetComponent<Image>().fillAmount, 3);
        Assert.Null(ai);
        run("wait 1.5");
        // 1.5 seconds after the kill a new AI stands with 14 HP and has the player among its
        // targets.
        Assert.Equal(14, ai.HP);
        Assert.Contains(player.gameObject, ai.players);

        // Kills 2 to 7, each followed by a 1.5-second wait, leave two AIs alive, and the heal from
        // 99 stops at 100.
        player.HP = 99;
        for (int kill = 2; kill <= 7; kill++)
        {
            ai.HP = 1;
            run("hit player.weaponAttack ai.head", "wait 1.5");
        }
        Assert.Equal(2, Engine.liveObjects.Count(o => o.CompareTag("AI") && o.GetComponent<ManAI>().isAlive()));
        Assert.Equal(100, player.HP);

        // Kills 19 and 20 within a second spawn two each; with the player on a spawn point, the
        // last of the four finds no free point.
        for (int kill = 8; kill <= 20; kill++)
        {
            // Every living AI is set to 1 HP so that the hit kills whichever one it lands on.
            foreach (ManAI man in Engine.liveObjects.SelectMany(o => o.GetComponents<ManAI>()).Where(m => m.isAlive()))
                man.HP = 1;
            player.transform.position = Vector3.zero;
            run("hit player.weaponAttack ai.head", kill == 19 ? "wait 0" : "wait 1.5");
        }
        Assert.Equal(4, Engine.liveObjects.Count(o => o.CompareTag("AI") && o.GetComponent<ManAI>().isAlive()));
    }

    [Fact]
    public void PlayerDeathOffersReliveThenDismiss()
    {
        play("OneEndless");
        player.HP = 10;
        // At 10 HP one weapon hit on the head kills the player; the relive offer is not up after
        // 1.5 seconds but is up after 6.5.
        run("hit ai.weaponAttack player.head");
        Assert.True(player.isDie);
        run("wait 1.5");
        Assert.Null(named("relive"));
        run("wait 5");
        Assert.NotNull(named("relive"));

        // Watching the video closes the offer without showing btns and restores 100 HP; the
        // current AI and one spawned after a later kill both target the player.
        Assert.Contains("ad: the reward video plays (relive)", run("tap onVideo"));
        Assert.Null(named("relive"));
        Assert.Null(named("btns"));
        Assert.Equal(100, player.HP);
        Assert.Contains(player.gameObject, ai.players);
        ai.HP = 1;
        run("hit player.weaponAttack ai.head", "wait 1.5");
        Assert.Contains(player.gameObject, ai.players);

        // A second death with the offer dismissed shows btns instead.
        player.HP = 10;
        run("hit ai.weaponAttack player.head", "wait 6");
        Assert.NotNull(named("relive"));
        run("tap onDismiss");
        Assert.Null(named("relive"));
        Assert.NotNull(named("btns"));
    }

    [Fact]
    public void ReliveCountdownRunsOut()
    {
        play("OneEndless");
        player.HP = 10;
        run("hit ai.weaponAttack player.head", "wait 5");
        // Five seconds after the hit the countdown circle is about half full; 3.5 more seconds end
        // the offer and show btns.
        Assert.InRange(named("circle").GetComponent<Image>().fillAmount, 0.4f, 0.6f);
        run("wait 3.5");
        Assert.Null(named("relive"));
        Assert.NotNull(named("btns"));
    }

    [Fact]
    public void StoreAndFacebookButtonsOpenTheirPages()
    {
        Assert.Contains("url: https://play.google.com/store/apps/details?id=com.example.test", play("Start", "tap OpenStorePage"));
        // On iPhone the link goes to the App Store, on Windows no URL is opened, and the Facebook
        // page opens on any platform.
        Application.platform = RuntimePlatform.IPhonePlayer;
        Assert.Contains("url: https://itunes.apple.com/", play("Start", "tap OpenStorePage"));
        Application.platform = RuntimePlatform.WindowsPlayer;
        Assert.DoesNotContain("url:", play("Start", "tap OpenStorePage"));
        Assert.Contains("url: https://www.facebook.com/ExampleStudioPage", play("Start", "tap OpenFacebook"));
    }

    [Fact]
    public void StarAndPropertyValueClampTheirValue()
    {
        GameObject go = new GameObject("values", typeof(Star), typeof(PropertyValue));
        Sprite on = new Sprite(), off = new Sprite();
        // dynamic lets one loop drive both components through the same member names; -1 lights no
        // image, 2 lights two and 5 is held at all three.
        foreach (dynamic shown in new object[] { go.GetComponent<Star>(), go.GetComponent<PropertyValue>() })
        {
            shown.values = Enumerable.Range(0, 3).Select(i => new GameObject("v", typeof(Image)).GetComponent<Image>()).ToList();
            shown.valueSp = on;
            shown.bgSp = off;
            foreach ((int value, int lit) in new[] { (-1, 0), (2, 2), (5, 3) })
            {
                shown.setValue(value);
                Assert.Equal(lit, ((System.Collections.Generic.List<Image>)shown.values).Count(i => i.overrideSprite == on));
            }
        }
    }

    class Plain : EventBase { }
    class WithPayload : EventBaseArg<int> { }

    [Fact]
    public void EventsIgnoreDuplicatesAndKeepTheirListsApart()
    {
        int plain = 0, payload = 0;
        Action count = () => plain++;
        Action<int> add = n => payload += n;
        WithPayload e = new WithPayload();
        // The same Action subscribed twice runs once, and the int handler sits in a list of its
        // own: one publish of each gives (1, 5).
        e.Subscribe(count);
        e.Subscribe(count);
        e.Subscribe(add);
        e.Publish();
        e.Publish(5);
        Assert.Equal((1, 5), (plain, payload));

        ((EventBase)e).Clear();
        e.Publish();
        e.Publish(5);
        Assert.Equal((1, 10), (plain, payload));
        // Clearing through WithPayload empties the int list, so payload stays at 10.
        e.Clear();
        e.Publish(5);
        Assert.Equal(10, payload);

        Plain p = new Plain();
        p.Subscribe(count);
        p.Unsubscribe(count);
        p.Publish();
        Assert.Equal(1, plain);
        // GetEvent hands back one shared instance per event type.
        Assert.Same(EventService.Instance.GetEvent<MessageImp.GAME_RELIVE>(), EventService.Instance.GetEvent<MessageImp.GAME_RELIVE>());
    }

    [Fact]
    public void CollisionSoundIndexIsTheSameFromEitherSide()
    {
        play("OneEndless");
        ai.HP = 100;
        // The two mirrored hits print collision34 four times between them, so either side gives
        // the same sound; head on head gives collision11.
        string said = run("hit player.bodyAttack ai.weaponBody", "hit ai.bodyAttack player.weaponBody", "hit player.head ai.head");
        Assert.Equal(4, said.Split('\n').Count(l => l == "sound: Sounds/collision34"));
        Assert.Contains("sound: Sounds/collision11", said);

        float hp = ai.HP;
        // With AI in the player's attackAvoid, a weapon hit on the AI makes no sound and takes no
        // HP.
        player.attackAvoid.Add("AI");
        Assert.DoesNotContain("sound:", run("hit player.weaponAttack ai.head"));
        Assert.Equal(hp, ai.HP);
    }
}
