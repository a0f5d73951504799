// Level 1, the game, as the example builds it, driven by the typed commands: one test for each job
// G1 to G18, then the rules and branches they rest on. A player who does nothing bounces down the
// centre column; tilt, taps and the seeded PlayerPrefs reach the rest.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// Each test starts its own Session and looks objects up afresh by name or type, so the helpers
/// return whatever the current scene holds, or null.
/// </summary>
public class GameTests
{
    // A game started from the title: the start button, the start animation, the fade, level 1.
    static Session Game(params object[] prefs)
    {
        // Plain games pass a fixed proxy value; only G16 supplies one from Session.Serve.
        return GameWith("http://127.0.0.1:9", prefs);
    }

    /// <summary>
    /// prefs alternates name and value, so Game("PlayerLife", 1) seeds PlayerLife = 1; an odd count
    /// throws at prefs[i + 1], and a repeated name keeps its last value.
    /// </summary>
    static Session GameWith(string proxy, params object[] prefs)
    {
        var seed = new Dictionary<string, object>();
        for (int i = 0; i < prefs.Length; i += 2)
            seed[(string)prefs[i]] = prefs[i + 1];
        var s = new Session(seed, proxy);
        s.Run("send UIEvent GameStartBT", "wait 5");
        return s;
    }

    /// <summary>
    /// Looked up on each use, so after CallReplay in G17 Player yields the newly loaded instance,
    /// which is how that test tells old from new.
    /// </summary>
    static PlayerCtrl Player { get { return Object.FindObjectOfType(typeof(PlayerCtrl)) as PlayerCtrl; } }
    static DataCtrl Data { get { return Object.FindObjectOfType(typeof(DataCtrl)) as DataCtrl; } }
    static EnergyCtrl Energy { get { return Object.FindObjectOfType(typeof(EnergyCtrl)) as EnergyCtrl; } }
    static GameObject Find(string path) { return GameObject.Find(path); }
    /// <summary>
    /// Label and Alpha throw NullReferenceException when the path is missing or the object lacks
    /// the component.
    /// </summary>
    static string Label(string path) { return Find(path).GetComponent<UILabel>().text; }
    static Vector3 Pos(GameObject obj) { return obj.transform.position; }
    static float Alpha(GameObject obj) { return obj.GetComponent<exSprite>().color.a; }

    // Runs frames until the condition holds; fails after max seconds. Returns what they printed.
    static string Until(Session s, Func<bool> done, float max)
    {
        string output = "";
        // The condition is checked before each step, so one already true returns an empty string
        // with no frame run; otherwise it steps 0.02 s at a time, about max / 0.02 steps, 150 for
        // 3 s.
        for (float t = 0; !done(); t += 0.02f)
        {
            Assert.True(t < max, "not reached in " + max + " s");
            output += s.Run("wait 0.02");
        }
        return output;
    }

    [Fact]
    public void G1_PlayerFloatsUpBouncesDownTheColumnAndTiltSteers()
    {
        using (Session s = Game())
        {
            PlayerCtrl p = Player;
            // Half a second in, the player should still be rising, above y 200 and not yet moving
            // down.
            s.Run("wait 0.5");
            Assert.Contains("[music] play bgm_game_", s.Text);
            Assert.True(p.transform.position.y > 200 && !p.IsDownMove);
            string output = s.Run("wait 5");
            Assert.Contains("[sound] play step", output);
            // With no input the player bounces down the centre column, and the camera follows it
            // below y -300 within five seconds.
            Assert.True(p.transform.position.y < -300);
            Assert.True(Camera.mainCamera.transform.position.y < -300);
            Assert.True(int.Parse(Label("PlayUI/Distance")) > 20);
            s.Run("tilt 1", "wait 0.6");
            // Tilting right for 0.6 s should bring the player to x 200 to 280; 0.3 s later it is
            // expected on the opposite side, between -280 and -200.
            Assert.InRange(p.transform.position.x, 200, 280);
            s.Run("wait 0.3");
            Assert.InRange(p.transform.position.x, -280, -200);
        }
    }

    [Fact]
    public void G2_TapSpendsASilverCoinOnATubeThatBouncesThePlayerAndKillsAMonster()
    {
        using (Session s = Game())
        {
            s.Run("wait 1.3");
            // By 1.3 s one silver coin has been picked up, which the tap then spends.
            Assert.Equal(1, Data.SilverCoin);
            s.Run("tilt 0.01", "tap 240 300", "tilt 0");
            Assert.Equal(0, Data.SilverCoin);
            GameObject tube = Find("Tube(Clone)");
            // The tube is expected 80 units to the right of the player, compared in whole units
            // (precision 0).
            Assert.Equal(Player.transform.position.x + 80, Pos(tube).x, 0);
            Assert.Contains("[sound] play tube", s.Run("wait 0.1"));
            Assert.True(Player.IsDownMove);
            GameObject monster = Find("StartPattern/MonsterRight");
            // Until returns the frames' output, so the hit sound must be printed during the frames
            // in which the monster is deactivated.
            Assert.Contains("[sound] play hit", Until(s, () => !monster.activeSelf, 3));
            Assert.Equal(1, Data.MonsterKilled);
            Assert.True(tube.GetComponent<TubeCtrl>().Action == false);
        }
    }

    [Fact]
    public void G3_FootholdsOfEachKindBounceThePlayerTheirWay()
    {
        using (Session s = Game())
        {
            GameObject count = Find("StartPattern/Count");
            GameObject edge = Find("StartPattern/EdgeFoot");
            GameObject left = Find("StartPattern/MoveLeft");
            GameObject up = Find("StartPattern/MoveUp");
            float min = 999, max = -999, minX = 999, maxY = -999;
            // 200 steps of 0.02 s sample four seconds, recording the extreme x of EdgeFoot and
            // MoveLeft and the highest y of MoveUp.
            for (int i = 0; i < 200; i++)
            {
                s.Run("wait 0.02");
                min = Math.Min(min, Pos(edge).x);
                max = Math.Max(max, Pos(edge).x);
                minX = Math.Min(minX, Pos(left).x);
                maxY = Math.Max(maxY, Pos(up).y);
            }
            // Turns at the screen's edge (x 240) and after MoveDis (160); the column's movers too.
            Assert.InRange(max, 238, 242);
            Assert.InRange(min, 78, 82);
            Assert.InRange(minX, -52, -40);
            Assert.InRange(maxY, -265, -258);
            PlayerCtrl p = Player;
            // When Height reaches 11 the player must be moving down and the Count foothold hidden;
            // at Height 14 the broken sound and the FoodHoldBroken animation follow, with Speed
            // 10.
            Until(s, () => p.Height == 11, 10);
            Assert.True(p.IsDownMove);
            Assert.False(count.activeSelf);
            GameObject broken = Find("Broken");
            string output = Until(s, () => p.Height == 14, 5);
            Assert.Contains("[sound] play broken", output);
            Assert.Equal("FoodHoldBroken", broken.GetComponent<exSpriteAnimation>().playing.name);
            Assert.Equal(10, p.Speed);
            // A camera x away from 0 marks the shake, which must come with the crash sound while
            // the player is big.
            Assert.Contains("[sound] play crash", Until(s, () => Camera.mainCamera.transform.position.x != 0, 10));
            Assert.True(p.m_IsBig);
        }
    }

    [Fact]
    public void G4_OutCtrlClearsTheTopAndSetsPatternsByCountEventAndColour()
    {
        using (Session s = Game())
        {
            GameObject start = Find("StartPattern"), top = Find("StartPattern/Normal");
            // Normal, the top foothold, goes first while StartPattern stays; the whole pattern
            // follows within four seconds.
            Until(s, () => !top.activeSelf, 10);
            Assert.True(start.activeSelf);
            Until(s, () => !start.activeSelf, 4);
            // BoxPattern is set at y -1600 and BossPattern at -2400, 800 below it.
            Assert.Equal(-1600, Pos(Find("BoxPattern")).y);
            exSprite bg = Find("Background").GetComponent<exSprite>();
            Until(s, () => Find("BossPattern"), 10);
            Assert.Equal(-2400, Pos(Find("BossPattern")).y);
            s.Run("wait 2.1");
            // 2.1 s after the boss pattern appears, the background is expected tinted to red 0.85
            // and green 0.92, within three decimals.
            Assert.Equal(0.85f, bg.color.r, 3);
            Assert.Equal(0.92f, bg.color.g, 3);
            Until(s, () => Find("Pattern3") || Find("Pattern4"), 30);
            // Once Pattern3 or Pattern4 exists, FootManager.Count must be 5.
            Assert.Equal(4, Find("FootManager").GetComponent<FootManager>().Count - 1);
            Until(s, () => Find("EnergyItem(Clone)"), 15);
            Assert.InRange(Energy.GetGageValue(), 0, 0.2f);
            // The energy item appears with the gauge between 0 and 0.2 and hangs under an object
            // tagged FootHold.
            Assert.Equal("FootHold", Find("EnergyItem(Clone)").transform.parent.tag);
        }
    }

    [Fact]
    public void G5_CoinsRisingCoinsAndTheCoinBoxShower()
    {
        using (Session s = Game())
        {
            GameObject rising = Find("StartPattern/RisingCoin");
            float y = Pos(rising).y;
            // In 1.5 s the coin sound plays and one silver and one gold coin are counted, while
            // RisingCoin climbs.
            Assert.Contains("[sound] play coin_item", s.Run("wait 1.5"));
            Assert.Equal(1, Data.SilverCoin);
            Assert.Equal(1, Data.GoldCoin);
            Assert.True(Pos(rising).y > y);
            int before = 0;
            // The lambda keeps the silver count from the last frame in which RisingCoin still
            // existed, so the check after it proves that taking it gave exactly one coin; rising
            // == null also holds once the object is destroyed, through UnityEngine.Object's
            // equality.
            Until(s, () => { if (rising != null) before = Data.SilverCoin; return rising == null; }, 4);
            Assert.Equal(before + 1, Data.SilverCoin);
            exSprite bg = Find("Background").GetComponent<exSprite>();
            Until(s, () => Find("CoinBox(Clone)"), 10);
            int silver = Data.SilverCoin;
            s.Run("wait 1.5");
            // While the coin box is open the background's blue channel drops below 0.6 and
            // CoinDropCtrl coins hang under Background; after it goes, blue returns above 0.95 and
            // silver has grown.
            Assert.True(bg.color.b < 0.6f);
            Assert.NotEmpty(Find("Background").GetComponentsInChildren<CoinDropCtrl>());
            Until(s, () => !Find("CoinBox(Clone)"), 4);
            Assert.True(bg.color.b > 0.95f);
            Assert.True(Data.SilverCoin > silver);
        }
    }

    [Fact]
    public void G6_MonstersAreStompedFromBelowTheBossByItsGaugeAndBurstIntoCoins()
    {
        using (Session s = Game())
        {
            GameObject right = Find("StartPattern/MonsterRight");
            float x = Pos(right).x, y = Pos(right).y;
            string output = s.Run("wait 1");
            // In one second MonsterRight must move right and change height.
            Assert.True(Pos(right).x > x && Pos(right).y != y);
            // The navi marker spawns as a child of MainCamera, with the navi sound.
            Assert.Contains("[sound] play navi", Until(s, () => Find("MainCamera/MonsterNavi(Clone)"), 5));
            GameObject bar = null;
            // The assignment inside the lambda keeps the gauge once it appears; it starts full at
            // 1.
            Until(s, () => (bar = Find("PlayUI/BossGauge")) != null, 20);
            UISlider gauge = bar.GetComponent<UISlider>();
            Assert.Equal(1, gauge.sliderValue);
            GameObject monster = Find("BossPattern/Monster");
            int silver = Data.SilverCoin;
            output = Until(s, () => !monster.activeSelf, 10);
            Assert.Contains("[sound] play hit", output);
            Assert.Equal(1, Data.MonsterKilled);
            Assert.Equal("monster_dead", Find("Monster(Clone)").GetComponent<exSpriteAnimation>().playing.name);
            s.Run("wait 1");
            Assert.True(Data.SilverCoin > silver);
            Until(s, () => gauge.sliderValue < 1, 5);
            // The first drop takes the gauge from 1 to 2/3, a third of it; it then hides with
            // BossMonsterKilled at 1, and after the second kill the player is in GOD state.
            Assert.Equal(2 / 3f, gauge.sliderValue, 3);
            Until(s, () => !gauge.gameObject.activeSelf, 8);
            Assert.Equal(1, Data.BossMonsterKilled);
            Until(s, () => Data.MonsterKilled == 2, 5);
            Assert.Equal(PlayerCtrl.STATE.GOD, Player.PlayState);
            GameObject random = null;
            Until(s, () => (random = Find("Pattern1/MonsterRandom")) != null, 15);
            s.Run("wait 0.02");
            // The camera's children are enumerated through Transform's enumerator; one navi marker
            // must stand within one unit of MonsterRandom's x a frame after it appears.
            Assert.Contains(Camera.mainCamera.transform.Cast<Transform>(),
                t => t.name == "MonsterNavi(Clone)" && Mathf.Abs(t.position.x - Pos(random).x) < 1);
        }
    }

    [Fact]
    public void G7_RandomBoxShakesAndPushesBackThenBreaksIntoAnItem()
    {
        using (Session s = Game())
        {
            GameObject box = null;
            Until(s, () => (box = Find("BoxPattern/RandomBox")) != null, 15);
            // A nonzero z angle marks the box shaking; at that moment the player must not be
            // moving down.
            Until(s, () => box.transform.eulerAngles.z != 0, 8);
            Assert.False(Player.IsDownMove);
            Until(s, () => Find("BigItem(Clone)"), 3);
            // Two box_hit sounds come before box_break, counted by splitting the whole text: two
            // matches give three pieces.
            Assert.Equal(2, s.Text.Split("[sound] play box_hit").Length - 1);
            Assert.Contains("[sound] play box_break", s.Text);
            GameObject item = Find("BigItem(Clone)");
            // The spawned item starts with its collider off and carries a RandomItemMove.
            Assert.False(item.GetComponent<Collider>().enabled);
            Assert.NotNull(item.GetComponent<RandomItemMove>());
            float alpha = 1;
            // The lowest box alpha is kept until the box hides, within half a second, to prove it
            // faded.
            Until(s, () => { alpha = Math.Min(alpha, Alpha(box)); return !box.activeSelf; }, 0.5f);
            Assert.True(alpha < 1);
        }
    }

    [Fact]
    public void G8_RandomItemChangesThePlayerForItsTime()
    {
        using (Session s = Game())
        {
            PlayerCtrl p = Player;
            Until(s, () => p.m_IsBig, 20);
            Assert.Contains("[sound] play item", s.Text);
            s.Run("wait 1.5");
            // 1.5 s into the effect the player's scale is 2 and the item is gone; 1.5 s after it
            // ends the scale is back to 1, each within three decimals.
            Assert.Equal(2, p.transform.localScale.x, 3);
            Assert.False(Find("BigItem(Clone)"));
            Until(s, () => !p.m_IsBig, 3);
            s.Run("wait 1.5");
            Assert.Equal(1, p.transform.localScale.x, 3);
        }
    }

    [Fact]
    public void G9_TurboAndBoosterRideAboveThePlayerAndFloatAway()
    {
        using (Session s = Game())
        {
            PlayerCtrl p = Player;
            // The first boost, shown by Booster2's Flame, is expected to set Speed 12 and Height
            // 16; it ends with a particle stop.
            Until(s, () => p.PlayState == PlayerCtrl.STATE.BOOSTER, 50);
            s.Run("wait 0.1");
            Assert.Equal(12, p.Speed);
            Assert.Equal(16, p.Height);
            Assert.True(Find("Player(Clone)/Booster2/Flame"));
            Assert.False(Find("TurboItem"));
            Assert.Contains("[particles] Particle stop", Until(s, () => p.PlayState != PlayerCtrl.STATE.BOOSTER, 3));
            Until(s, () => p.PlayState == PlayerCtrl.STATE.BOOSTER, 5);
            s.Run("wait 0.1");
            // The second gives Speed 10 and Height 14 and carries Booster 70 units above the
            // player.
            Assert.Equal(10, p.Speed);
            Assert.Equal(14, p.Height);
            GameObject booster = Find("Player(Clone)/Booster");
            Assert.Equal(Pos(p.gameObject).y + 70, Pos(booster).y, 1);
            Until(s, () => p.PlayState != PlayerCtrl.STATE.BOOSTER, 3);
            // When it ends the Booster object is unparented, rises 100 units in one second and is
            // destroyed within 2.1 s.
            Assert.Null(booster.transform.parent);
            float y = Pos(booster).y;
            s.Run("wait 1");
            Assert.Equal(y + 100, Pos(booster).y, 0);
            Until(s, () => booster == null, 2.1f);
        }
    }

    [Fact]
    public void G10_ShieldGivesGodModeThatPulsesBlinksAndEndsOrCountsAttacks()
    {
        using (Session s = Game())
        {
            PlayerCtrl p = Player;
            Until(s, () => p.PlayState == PlayerCtrl.STATE.GOD, 25);
            s.Run("wait 0.1");
            Transform shield = Find("Player(Clone)/Shield").transform;
            // The shield's scale is sampled 0.3 s apart to prove it pulses.
            float scale = shield.localScale.x;
            s.Run("wait 0.3");
            Assert.NotEqual(scale, shield.localScale.x);
            exSprite sprite = shield.GetComponent<exSprite>();
            // About 8.3 s after GOD was seen the sprite must still show; within one more second it
            // blinks off, and the shield is destroyed when the state returns to NONE.
            s.Run("wait 7.9");
            Assert.True(sprite.enabled);
            Until(s, () => !sprite.enabled, 1);
            Until(s, () => p.PlayState == PlayerCtrl.STATE.NONE, 5);
            Assert.True(shield == null);
        }
        using (Session s = Game())
        {
            PlayerCtrl p = Player;
            // The second session steers into the left lane so the shield meets a monster; the one
            // kill leaves AttackCount at 1.
            s.Run("tilt -1", "wait 0.5", "tilt 0");
            Until(s, () => p.PlayState == PlayerCtrl.STATE.GOD, 2);
            ShieldCtrl shield = p.GetComponentInChildren<ShieldCtrl>();
            Assert.Equal(ShieldCtrl.STATE.ATTACK, shield.State);
            Until(s, () => Data.MonsterKilled == 1, 2);
            Assert.Equal(1, shield.AttackCount);
            Until(s, () => p.PlayState == PlayerCtrl.STATE.NONE, 5);
        }
    }

    [Fact]
    public void G11_JumperLaunchesOnceAndResetsWhenReused()
    {
        using (Session s = Game())
        {
            PlayerCtrl p = Player;
            Until(s, () => s.Text.Contains("[sound] play jumper"), 50);
            // Of the two possible pads, the used one is the existing one with its collider off; a
            // destroyed or missing pad counts as false.
            GameObject pad = Array.Find(new[] { Find("Pattern3/JumperItem"), Find("Pattern4/JumperItem") },
                j => j && !j.GetComponent<Collider>().enabled);
            Assert.Equal(13, p.Height);
            Assert.True(p.IsDownMove);
            Assert.False(pad.GetComponent<Collider>().enabled);
            Until(s, () => !pad.activeSelf, 2);
            // The pad hides, then returns with its collider on and full alpha, and a second launch
            // follows: two matches of play jumper split the text into three pieces.
            Until(s, () => pad.activeSelf, 10);
            Assert.True(pad.GetComponent<Collider>().enabled);
            Assert.Equal(1, Alpha(pad));
            Until(s, () => s.Text.Split("play jumper").Length == 3, 10);
        }
    }

    [Fact]
    public void G12_EnergyGaugeDrainsIsRefilledAndWarnsWhenLow()
    {
        using (Session s = Game())
        {
            EnergyCtrl energy = Energy;
            s.Run("wait 7");
            // Seven seconds later the gauge must read 0.82 to two decimals.
            Assert.Equal(0.82f, energy.GetGageValue(), 2);
            Assert.Contains("[sound] play energy", Until(s, () => energy.GetGageValue() == 1, 12));
            Until(s, () => energy.GetGageValue() < 0.3f, 30);
            string output = s.Run("wait 1.6");
            // Below 0.3 the front gauge turns pure red, low_battery plays three times in 1.6 s and
            // the icon's scale departs from 1.
            Assert.Equal(new Color(1, 0, 0, 1), energy.FrontGage.color);
            Assert.Equal(3, output.Split("[sound] play low_battery").Length - 1);
            Assert.NotEqual(1, energy.EnegyImg.transform.localScale.x);
        }
    }

    [Fact]
    public void G13_TopWithTheLifeIconBouncesThePlayerBackOnce()
    {
        using (Session s = Game("PlayerLife", 1))
        {
            PlayerCtrl p = Player;
            s.Run("tilt 1", "wait 0.5", "tilt 0");
            Until(s, () => p.IsDownMove, 1);
            Assert.NotEqual(PlayerCtrl.STATE.DEAD, p.PlayState);
            // With PlayerLife 1, touching the top instead bounces the player at Height 20, spends
            // the HUD icon and writes 0 back to PlayerLife.
            Assert.Equal(20, p.Height);
            Assert.False(Find("PlayUI/LifeItem"));
            Assert.True(Find("LifeItemEffect(Clone)"));
            Assert.Equal(0, PlayerPrefs.GetInt("PlayerLife"));
        }
    }

    [Fact]
    public void G14_BoughtBoosterStartsTheGameAndIsUsedUp()
    {
        using (Session s = Game("BoostItemIndex", 1))
        {
            // BoostItemIndex is already cleared to -1 once the game has started; within 0.6 s the
            // player boosts at Height 38 and Speed 12.
            Assert.Equal(-1, PlayerPrefs.GetInt("BoostItemIndex"));
            Assert.Contains("[sound] play booster", s.Run("wait 0.6"));
            PlayerCtrl p = Player;
            Assert.Equal(PlayerCtrl.STATE.BOOSTER, p.PlayState);
            Assert.Equal(38, p.Height);
            Assert.Equal(12, p.Speed);
            Assert.True(Find("Player(Clone)/Booster2"));
        }
    }

    [Fact]
    public void G15_PassingTheBestDistanceShowsTheBestEffect()
    {
        using (Session s = Game("BestMoveDistance", 10))
        {
            Until(s, () => Find("BestEffect(Clone)"), 5);
            Assert.Contains("[sound] play best", s.Text);
            // With a best of 10, the effect appears once the shown distance passes it; it sits
            // under Background, rises in local y and is destroyed within five seconds.
            Assert.True(Data.BestMoveDistance < int.Parse(Label("PlayUI/Distance")));
            GameObject best = Find("BestEffect(Clone)");
            Assert.Equal("Background", best.transform.parent.name);
            float y = best.transform.localPosition.y;
            s.Run("wait 0.5");
            Assert.True(best.transform.localPosition.y > y);
            Until(s, () => best == null, 5);
        }
    }

    [Fact]
    public void G16_GameOverFadesDarkensSlidesThePanelInSavesAndAsksForAReview()
    {
        string data = System.IO.Path.GetTempFileName();
        System.IO.File.Delete(data);
        string proxy;
        // Session.Serve is given the data path, read at the end for the stored score, and hands
        // back the proxy for GameWith; the finally block stops the server and removes the file
        // even when an assert fails.
        GameServer.Server server = Session.Serve(data, out proxy);
        try
        {
            // With 9 games seeded, this game over is expected to ask for a review.
            using (Session s = GameWith(proxy, "TotalGamesPalyedCount", 9))
            {
                PlayerCtrl p = Player;
                exSprite bg = Find("Background").GetComponent<exSprite>();
                Color before = bg.color;
                // The background colour is recorded every frame until death, so before holds the
                // last colour while alive and the darkening can be measured from it.
                string output = Until(s, () =>
                {
                    if (p.PlayState == PlayerCtrl.STATE.DEAD)
                        return true;
                    before = bg.color;
                    return false;
                }, 60);
                output += s.Run("wait 0.5");
                Assert.Contains("[music] stop", output);
                Assert.Contains("[sound] play game_over", output);
                Assert.False(Find("PlayUI"));
                GameObject panel = Find("GameOverUI");
                // Half a second after death the music stops, PlayUI is gone, the panel is still
                // sliding (y below 1.8), the background's red has fallen by more than 0.05 and a
                // foothold has faded.
                Assert.True(Pos(panel).y < 1.8f);
                Assert.True(Find("CryActor"));
                Assert.True(bg.color.r < before.r - 0.05f);
                Assert.True(Alpha(GameObject.FindGameObjectWithTag("FootHold")) < 1);
                output = Until(s, () => s.Text.Contains("[dialog]"), 2);
                // When the dialog shows, the panel rests at y 0 and the distance is also the new
                // best, saved to BestMoveDistance.
                Assert.Equal(0, Pos(panel).y, 3);
                string distance = Label("GameOverUI/OverDistance");
                Assert.Equal(distance, Label("GameOverUI/OverBest"));
                int silver = int.Parse(Label("GameOverUI/OverSilver"));
                Assert.True(silver >= 10);
                // The gold label is silver / 10 by integer division: 23 silver shows 2.
                Assert.Equal((silver / 10).ToString(), Label("GameOverUI/OverGold"));
                Assert.Equal(int.Parse(distance), PlayerPrefs.GetInt("BestMoveDistance"));
                Assert.Equal(Data.GoldCoin, PlayerPrefs.GetInt("GoldCoin"));
                Assert.Contains("Review: Please Game Review? [OK/Cancel]", s.Text);
                // Answering ok opens the store page and sets IsReview to 1; the logged
                // saveGameResult call shows 0 and the stored data holds the score.
                Assert.Contains("[web] market://details?id=", s.Run("ok"));
                Assert.Equal(1, PlayerPrefs.GetInt("IsReview"));
                Assert.Contains("saveGameResult.php -> 0", s.Text);
                Assert.Contains("\"Score\": " + distance, System.IO.File.ReadAllText(data));
            }
        }
        finally
        {
            server.Stop();
            System.IO.File.Delete(data);
        }
    }

    [Fact]
    public void G17_PauseResumeBackgroundReplayAndMainMenu()
    {
        using (Session s = Game())
        {
            s.Run("wait 3", "send UIEvent CallPause");
            PlayerCtrl p = Player;
            Vector3 at = p.transform.position;
            // A second of waiting leaves the player where it was and timeScale at 0, proving the
            // pause froze play.
            s.Run("wait 1");
            Assert.Equal(at, p.transform.position);
            Assert.Equal(0, Time.timeScale);
            Assert.True(Find("PlayUI/ResumeBT") && Find("PlayUI/MenuBT") && Find("PlayUI/PauseSprite"));
            Assert.False(Find("PlayUI/PauseBT"));
            s.Run("send UIEvent CallResume", "wait 0.5");
            Assert.NotEqual(at, p.transform.position);
            Assert.True(Find("PlayUI/PauseBT"));
            // An application pause has the same effect as the pause button.
            s.Run("send UIEvent OnApplicationPause true");
            Assert.Equal(0, Time.timeScale);
            Assert.True(Find("PlayUI/ResumeBT"));
            // Replay reloads level 1 with a new player; main menu loads level 0 and restores
            // timeScale to 1.
            Assert.Contains("[level] load 1", s.Run("send UIEvent CallResume", "send UIEvent CallReplay", "wait 2.1"));
            Assert.NotEqual(p, Player);
            Assert.Contains("[level] load 0", s.Run("send UIEvent CallPause", "send UIEvent CallMainMenu", "wait 2.1"));
            Assert.Equal(1, Time.timeScale);
        }
    }

    [Fact]
    public void G18_EffectsGyroDecorationsCoinEffectIconEffectAndCryingActor()
    {
        using (Session s = Game("PlayerLife", 1))
        {
            GameObject hint = Find("MainCamera/TiltHint");
            GameObject fish = Find("Background/Fish");
            s.Run("tilt 1", "wait 0.5", "tilt 0");
            // The tilt hint turns with the tilt.
            Assert.NotEqual(0, hint.transform.eulerAngles.z);
            GameObject coinEffect = Find("CoinEffect(Clone)");
            // A coin effect is expected at x 180 and gone within a second.
            Assert.Equal(180, Pos(coinEffect).x);
            Until(s, () => coinEffect == null, 1);
            Until(s, () => Find("LifeItemEffect(Clone)"), 1);
            GameObject icon = Find("LifeItemEffect(Clone)");
            // The life icon effect appears at the camera's height, grows past scale 1 and is
            // destroyed within a second.
            Assert.Equal(Camera.mainCamera.transform.position.y, Pos(icon).y, 0);
            s.Run("wait 0.1");
            Assert.True(icon.transform.localScale.x > 1);
            Until(s, () => icon == null, 1);
            // After the life is spent, death is expected within two seconds; the crying actor then
            // rises to a local y between -200 and -190 and the tilt hint is destroyed.
            Until(s, () => Player.PlayState == PlayerCtrl.STATE.DEAD, 2);
            GameObject cry = Find("MainCamera/CryActor");
            s.Run("wait 0.02");
            float y = cry.transform.localPosition.y;
            s.Run("wait 2");
            Assert.True(cry.transform.localPosition.y > y);
            Assert.InRange(cry.transform.localPosition.y, -200, -190);
            Assert.True(hint == null);
            float x = Pos(fish).x;
            s.Run("wait 1");
            // The fish swims left while visible, then is seen further right than its start within
            // 15 s, at a local y from 150 to 450.
            Assert.True(Pos(fish).x < x && Alpha(fish) > 0);
            Until(s, () => Pos(fish).x > x, 15);
            Assert.InRange(fish.transform.localPosition.y, 150, 450);
        }
    }

    // Death by a monster's side, without and with the shield icon.
    [Fact]
    public void Rule_SideTouchOfAMonsterKillsThePlayer()
    {
        using (Session s = Game())
        {
            // The timing and a short right tilt bring the player against a monster's side; the
            // output must name Player and its collider ends disabled.
            s.Run("wait 0.76", "tilt 1", "wait 0.4", "tilt 0");
            Assert.Contains("Player", Until(s, () => Player.PlayState == PlayerCtrl.STATE.DEAD, 2));
            Assert.False(Player.GetComponent<Collider>().enabled);
        }
    }

    [Fact]
    public void Rule_SideTouchSpendsTheShieldIconAndKillsTheMonster()
    {
        using (Session s = Game("PlayerShield", 1))
        {
            s.Run("wait 0.76", "tilt 1", "wait 0.4", "tilt 0");
            // With PlayerShield 1 the same touch kills the monster instead, hides the HUD shield
            // icon, shows its effect and writes 0 back.
            Until(s, () => Data.MonsterKilled == 1, 2);
            Assert.NotEqual(PlayerCtrl.STATE.DEAD, Player.PlayState);
            Assert.False(Find("PlayUI/ShieldItem"));
            Assert.True(Find("ShieldItemEffect(Clone)"));
            Assert.Equal(0, PlayerPrefs.GetInt("PlayerShield"));
        }
    }

    // The top without the life icon (with it: G13).
    [Fact]
    public void Rule_TopEndsTheGameWithoutTheLifeIcon()
    {
        using (Session s = Game())
        {
            s.Run("tilt 1", "wait 0.5", "tilt 0");
            Until(s, () => Player.PlayState == PlayerCtrl.STATE.DEAD, 1);
            // Without the life icon, reaching the top is fatal, with the player still above y 350.
            Assert.True(Pos(Player.gameObject).y > 350);
        }
    }

    // An empty gauge, without and with the energy icon: the player loops on the left lane's foothold.
    [Fact]
    public void Rule_EmptyGaugeEndsTheGame()
    {
        using (Session s = Game())
        {
            // Parked on the left lane's foothold, the player is alive after 30 s and dies within 8
            // more, with the gauge at 0.
            s.Run("tilt -1", "wait 0.5", "tilt 0", "wait 30");
            Assert.NotEqual(PlayerCtrl.STATE.DEAD, Player.PlayState);
            Until(s, () => Player.PlayState == PlayerCtrl.STATE.DEAD, 8);
            Assert.Equal(0, Energy.GetGageValue());
        }
    }

    [Fact]
    public void Rule_EmptyGaugeSpendsTheEnergyIconAndRefills()
    {
        using (Session s = Game("PlayerEnergy", 1))
        {
            EnergyCtrl energy = Energy;
            s.Run("tilt -1", "wait 0.5", "tilt 0", "wait 30");
            // With PlayerEnergy 1 the empty gauge instead spends the HUD icon, refills to 1 and
            // keeps draining afterwards.
            Until(s, () => !Find("PlayUI/EnergyItem"), 8);
            Assert.Equal(1, energy.GetGageValue());
            Assert.NotEqual(PlayerCtrl.STATE.DEAD, Player.PlayState);
            Assert.True(Find("EnergyItemEffect(Clone)"));
            Assert.Equal(0, PlayerPrefs.GetInt("PlayerEnergy"));
            s.Run("wait 2");
            Assert.True(energy.GetGageValue() < 1);
        }
    }

    [Fact]
    public void Rule_TapWithoutSilverCoinsDoesNothing()
    {
        using (Session s = Game())
        {
            s.Run("wait 0.02");
            // A tap or the Space key with no silver coin spawns no tube and leaves the player not
            // moving down.
            Assert.Equal(0, Data.SilverCoin);
            s.Run("tap 240 300", "key Space", "wait 0.1");
            Assert.False(Find("Tube(Clone)"));
            Assert.False(Player.IsDownMove);
        }
    }

    [Fact]
    public void Rule_CountFootholdFadesOnlyAtItsLastStep()
    {
        using (Session s = Game())
        {
            GameObject count = null;
            Until(s, () => (count = Find("BoxPattern/Count2")) != null, 15);
            // Pushed back by the box under it, the player steps on it twice.
            Until(s, () => s.Text.Contains("box_hit"), 10);
            // The first step leaves full alpha; only the second fades the foothold and then hides
            // it.
            Assert.Contains("[sound] play step", Until(s, () => Player.IsDownMove, 2));
            Assert.Equal(1, Alpha(count));
            Until(s, () => !Player.IsDownMove, 2);
            Assert.Contains("[sound] play step", Until(s, () => Player.IsDownMove, 2));
            s.Run("wait 0.2");
            Assert.True(Alpha(count) < 1);
            Until(s, () => !count.activeSelf, 2);
        }
    }

    [Fact]
    public void Rule_BoosterTakenWhileNotNormalIsLost()
    {
        using (Session s = Game())
        {
            GameObject booster = null;
            Until(s, () => (booster = Find("BossPattern/Booster")) != null, 20);
            // The booster in BossPattern vanishes while the player is in GOD state, which still
            // holds afterwards, so it gave no boost.
            Until(s, () => booster == null, 10);
            Assert.Equal(PlayerCtrl.STATE.GOD, Player.PlayState);
        }
    }
}
