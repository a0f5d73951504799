/*
 * Level 1, the game, built in code as its scene would be: the camera with the background, the top
 * that ends the game and OutCtrl above the screen; the managers; the play and game-over menus; the
 * templates the scripts instantiate; and the patterns FootManager sets one under the other.
 * Each pattern keeps a centre column (x 0) of footholds, boxes and monsters 200 apart, so a player who
 * does nothing bounces down it through each kind of foothold, coin, box and item, and, under the shield,
 * the monsters. The start pattern's side lanes (tilt) hold a walking monster for the tube and the side
 * touch, a foothold turning at the screen's edge, and an attacking shield over a monster; a lane
 * without footholds leads to the top. Art is blank placeholders.
 */
using UnityEngine;
using TYPE = FootHoldCtrl.TYPE;
using MOVE = FootHoldCtrl.MOVE_TYPE;
using DIR = MonsterCtrl.MOVE_DIR;

public static class Level1
{
    // What SoundCtrl.SoundFiles holds at each index, as the scripts use them.
    static readonly string[] Sounds =
    {
        "tube", "coin_item", "low_battery", "box_hit", "box_break", "crash", "hit", "booster", "navi", "step",
        "coin_shower", "game_over", "item", "jumper", "energy", "broken", "sound_16", "sound_17", "sound_18",
        "sound_19", "sound_20", "best",
    };

    // Templates used by the pattern objects.
    static GameObject background, coinEffect, hitEffect, navi, coin, coinDrop, energy;
    static GameObject[] randomItems;
    static UISlider bossGauge;

    public static void Build()
    {
        // The camera; its first child is the background (BestEffect and the coin box use it).
        GameObject cam = Scene.Obj("MainCamera", null, 0, 0, "MainCamera");
        cam.AddComponent<Camera>().orthographicSize = 400;
        background = Sprite("Background", cam, 0, 0, "BG", 0, 0);
        Decoration("Bubbles", BGActorMove.MOVE_DIR.UP, 0, -450, 450, 200, 80, 1);
        Decoration("Fish", BGActorMove.MOVE_DIR.LEFT, 300, 300, -300, 300, 60, 2);
        Scene.Box(Scene.Obj("Top", cam, 0, 480, "BG"), 1200, 80);
        GameObject outObj = Scene.Obj("OutCtrl", cam, 0, 1100);
        Scene.Box(outObj, 1200, 600);
        Sprite("TiltHint", cam, 0, -200, null, 0, 0).AddComponent<BeginGyro>();
        GameObject cry = Sprite("CryActor", cam, 0, -500, null, 0, 0, Scene.Clip("ch_female_cry", 1));
        cry.GetComponent<exSpriteAnimation>().playAutomatically = true;
        cry.SetActive(false);
        FemaleCryMove cryMove = cry.AddComponent<FemaleCryMove>();
        cryMove.StartPos = -500;
        cryMove.EndPos = -200;
        cryMove.Speed = 200;

        // The menus: the play menu with the gauges and icons, the game-over panel above the screen.
        GameObject ui = Scene.Obj("UIRoot");
        GameObject playUI = Scene.Obj("PlayUI", ui);
        UILabel distance = Scene.Label("Distance", playUI, "0", 0, 0.9f);
        UILabel silver = Scene.Label("SilverCount", playUI, "0", -0.5f, 0.9f);
        UISlider bar = Scene.Obj("EnergyBar", playUI, 0, 0.8f).AddComponent<UISlider>();
        UIFilledSprite front = Scene.Sprite<UIFilledSprite>("FrontGage", bar.gameObject, "gauge_front");
        GameObject energyImg = Scene.Sprite<UISprite>("EnergyIcon", playUI, "icon_energy", -0.3f, 0.8f).gameObject;
        GameObject pauseBT = Scene.Sprite<UISprite>("PauseBT", playUI, "bt_pause", 0.5f, 0.9f).gameObject;
        GameObject resumeBT = Scene.Sprite<UISprite>("ResumeBT", playUI, "bt_resume", 0, 0.2f).gameObject;
        GameObject menuBT = Scene.Sprite<UISprite>("MenuBT", playUI, "bt_menu", 0, -0.2f).gameObject;
        GameObject pauseSprite = Scene.Sprite<UISprite>("PauseSprite", playUI, "pause").gameObject;
        bossGauge = Scene.Obj("BossGauge", playUI, 0, 0.7f).AddComponent<UISlider>();
        Scene.Sprite<UIFilledSprite>("BossGage", bossGauge.gameObject, "gauge_boss");
        bossGauge.gameObject.SetActive(false);
        GameObject overUI = Scene.Obj("GameOverUI", ui, 0, 1.8f);
        UILabel overDistance = Scene.Label("OverDistance", overUI, "0", 0, 0.3f);
        UILabel overBest = Scene.Label("OverBest", overUI, "0", 0, 0.2f);
        UILabel overSilver = Scene.Label("OverSilver", overUI, "0", 0, 0.1f);
        UILabel overGold = Scene.Label("OverGold", overUI, "0", 0, 0);
        Scene.Sprite<UISprite>("ReplayBT", overUI, "bt_replay", -0.3f, -0.3f);
        Scene.Sprite<UISprite>("MainMenuBT", overUI, "bt_menu", 0.3f, -0.3f);
        GameObject overActor = Sprite("GameOverActor", overUI, 0, -0.15f, null, 0, 0, Scene.Clip("ch_gameover", 1));

        // Managers, before the objects whose Start uses them.
        DataCtrl data = Scene.Obj("DataManager").AddComponent<DataCtrl>();
        data.MoveDistanceLabel = distance;
        data.CalmCountLabel = silver;
        data.Over_DistanceLabel = overDistance;
        data.Over_BestDisLabel = overBest;
        data.Over_SilverLabel = overSilver;
        data.Over_GoldLabel = overGold;
        SoundCtrl sound = Scene.Obj("SoundManager").AddComponent<SoundCtrl>();
        sound.SoundFiles = System.Array.ConvertAll(Sounds, Scene.Audio);
        sound.BGSoundFiles = new[] { Scene.Audio("bgm_game_1"), Scene.Audio("bgm_game_2") };
        Scene.Obj("EffectManager").AddComponent<EffectCtrl>();
        GameObject energyObj = Scene.Obj("EnergyManager");
        EnergyCtrl energyCtrl = energyObj.AddComponent<EnergyCtrl>();
        energyCtrl.EnegyImg = energyImg;
        energyCtrl.FrontGage = front;
        energyCtrl.EnegyBar = bar;
        energyCtrl.DelayTime = 0.7f;
        energyCtrl.GageValue = 0.02f;
        bar.eventReceiver = energyObj;

        // Templates: effects, the player with its tube, the boosters bought in the shop.
        coinEffect = Effect("CoinEffect");
        hitEffect = Effect("HitEffect");
        navi = Sprite("MonsterNavi", null, 0, 0, null, 0, 0);
        GameObject tube = Sprite("Tube", null, 0, 0, "Tube", 140, 30);
        tube.AddComponent<TubeCtrl>().ShowEffect = Effect("TubeEffect");
        GameObject player = Sprite("Player", null, 0, 150, "Player", 40, 60,
            Scene.Clip("ch_normal", 1), Scene.Clip("ch_jump", 1), Scene.Clip("ch_booster", 1), Scene.Clip("ch_dead", 1));
        PlayerCtrl playerCtrl = player.AddComponent<PlayerCtrl>();
        playerCtrl.Tube = tube;
        playerCtrl.Player = player.GetComponent<exSprite>();
        playerCtrl.Speed = 8;
        playerCtrl.Height = 10;
        playerCtrl.AndroidPitch = 400;
        playerCtrl.IosPitch = 400;
        playerCtrl.EditPitch = 400;

        // UIEventCtrl's Start makes the player, so it comes before the patterns' objects.
        UIEventCtrl events = Scene.Obj("UIEvent").AddComponent<UIEventCtrl>();
        events.PlayUI = playUI;
        events.GameOverUI = overUI;
        events.PauseBT = pauseBT;
        events.ResumeBT = resumeBT;
        events.MenuBT = menuBT;
        events.PauseSprite = pauseSprite;
        events.CryActor = cry;
        events.GameOverActor = overActor;
        events.ItemList = new[]
        {
            Icon("LifeItem", playUI, -0.6f), Icon("EnergyItem", playUI, -0.45f), Icon("ShieldItem", playUI, -0.3f),
        };
        events.PlayerSkins = new[] { player };
        events.BoostItem = new[] { Booster(null, 0, 0), Turbo(null, 0, 0) };

        Host.AddResource("BestEffect", Best());
        coin = Coin(null, 0, 0, CoinCtrl.TYPE.SILVER);
        coin.AddComponent<DestroyCtrl>();
        coinDrop = CoinDrop(null, 0, 0, 500);
        energy = Energy(null, 0, 0);
        randomItems = new[]
        {
            RandomItem("ReverseItem", BaseRandomItemCtrl.ITEMTYPE.REVERSEMOVE),
            RandomItem("BigItem", BaseRandomItemCtrl.ITEMTYPE.BIGSIZE),
            RandomItem("MiniItem", BaseRandomItemCtrl.ITEMTYPE.MINISIZE),
            RandomItem("HalfItem", BaseRandomItemCtrl.ITEMTYPE.HALFMOVE),
        };

        // The patterns and their manager; OutCtrl above the screen sets the next ones.
        FootManager feet = Scene.Obj("FootManager").AddComponent<FootManager>();
        feet.BG = background.GetComponent<exSprite>();
        feet.ColorList = new[] { Tint(1, 0.85f, 0.92f, 1), Tint(3, 0.7f, 0.82f, 0.95f), Tint(5, 0.65f, 0.68f, 0.9f) };
        feet.StartPattern = new[] { StartPattern() };
        feet.Pattern = new[] { LowPattern("Pattern1", true), LowPattern("Pattern2", false) };
        feet.TargetEvent = new[]
        {
            new PatternEvent2 { TargetCount = 0, Pattern = new[] { BoxPattern() } },
            new PatternEvent2 { Random = true, MinCount = 1, MaxCount = 3, Pattern = new[] { MonsterPattern() } },
        };
        feet.patternEvent = new[]
        {
            new PatternEvent { TargetCount = 4, Pattern = new[] { BoostPattern("Pattern3", false), BoostPattern("Pattern4", true) } },
        };
        OutCtrl outCtrl = outObj.AddComponent<OutCtrl>();
        outCtrl.PatternManager = feet;
        outCtrl.EnergyItem = energy;
    }

    // The first pattern: normal, count and moving footholds, coins and a rising coin. The right lane
    // holds a walking monster and a foothold turning at the screen's edge; the left lane a foothold,
    // an attacking shield and a monster under it.
    static GameObject StartPattern()
    {
        GameObject p = Pattern("StartPattern");
        Foot(p, "Normal", 0, 300, TYPE.NORMAL).Effect = hitEffect;
        Coin(p, 0, 200, CoinCtrl.TYPE.SILVER);
        Foot(p, "Count", 0, 100, TYPE.COUNT);
        Coin(p, 0, 0, CoinCtrl.TYPE.GOLD);
        Foot(p, "MoveLeft", 0, -100, TYPE.NORMAL, MOVE.HORIZ_L, 50, 40);
        Coin(p, 0, -200, CoinCtrl.TYPE.SILVER);
        Foot(p, "MoveUp", 0, -300, TYPE.NORMAL, MOVE.VERTI_U, 40, 20);
        CoinDrop(p, 0, -380, 400);
        Coin(p, 180, 250, CoinCtrl.TYPE.SILVER);
        Monster(p, "MonsterRight", 150, 0, DIR.RIGHT, 120, 230);
        Foot(p, "EdgeFoot", 140, -250, TYPE.NORMAL, MOVE.HORIZ_R, 160, 80);
        Foot(p, "Side", -180, 200, TYPE.NORMAL);
        Coin(p, -180, 100, CoinCtrl.TYPE.SILVER);
        Shield(p, -180, -80, ShieldCtrl.STATE.ATTACK);
        Monster(p, "MonsterLeft", -150, -200, DIR.LEFT, -120, -230);
        return p;
    }

    // Low, broken under custom, and low count footholds, a coin box; a monster in a side lane.
    static GameObject LowPattern(string name, bool random)
    {
        GameObject p = Pattern(name);
        Foot(p, "Low", 0, 300, TYPE.LOW).ActorHeight = 11;
        Coin(p, 0, 220, CoinCtrl.TYPE.SILVER);
        FootHoldCtrl custom = Foot(p, "Custom", 0, 160, TYPE.NORMAL);
        custom.IsCustom = true;
        custom.CustomHeight = 4;
        custom.CustomSpeed = 2;
        Foot(p, "Broken", 0, 100, TYPE.BROKEN).SoundIndex = 15;
        Coin(p, 0, 0, CoinCtrl.TYPE.GOLD);
        Foot(p, "Normal", 0, -100, TYPE.NORMAL);
        CoinBox(p, 0, -200);
        Foot(p, "LowCount", 0, -300, TYPE.LOW_COUNT).ActorHeight = 11;
        Foot(p, "Side", -180, -200, TYPE.NORMAL);
        Coin(p, -180, 0, CoinCtrl.TYPE.GOLD);
        if (random)
        {
            MonsterCtrl m = Monster(p, "MonsterRandom", 180, -150, DIR.RANDOM, 0, 0);
            m.RndStartPos = new Vector2(200, -250);
            m.RndEndPos = new Vector2(130, -50);
        }
        else
            Monster(p, "MonsterLeft", 200, -150, DIR.LEFT, 230, 120);
        return p;
    }

    // The random box under a count foothold of two steps: three hits, the count foothold's last
    // step between them; moving footholds and an energy item below.
    static GameObject BoxPattern()
    {
        GameObject p = Pattern("BoxPattern");
        Foot(p, "Normal", 0, 300, TYPE.NORMAL);
        Foot(p, "Count2", 0, 100, TYPE.COUNT).StepCount = 2;
        RandomBox(p, 0, -20);
        Foot(p, "MoveRight", 0, -100, TYPE.NORMAL, MOVE.HORIZ_R, 50, 40);
        Energy(p, 0, -200);
        Foot(p, "MoveDown", 0, -300, TYPE.NORMAL, MOVE.VERITI_D, 40, 20);
        Coin(p, 180, 100, CoinCtrl.TYPE.GOLD);
        Foot(p, "Side", 180, 0, TYPE.NORMAL);
        Monster(p, "MonsterDown", -180, -100, DIR.DOWN, -60, -160);
        return p;
    }

    // A shield (a booster under it is lost), then a monster, the boss and an up-moving monster,
    // each stomped from below.
    static GameObject MonsterPattern()
    {
        GameObject p = Pattern("BossPattern");
        Foot(p, "Normal", 0, 300, TYPE.NORMAL);
        Shield(p, 0, 230, ShieldCtrl.STATE.NONE);
        Booster(p, 0, 170);
        Monster(p, "Monster", 0, 100, DIR.NONE, 0, 0).ActorHeight = 9;
        MonsterCtrl boss = Monster(p, "Boss", 0, -100, DIR.NONE, 0, 0);
        boss.DeadCount = 3;
        boss.MonsterGage = bossGauge;
        boss.CoinCount = 15;
        boss.ActorHeight = 10;
        Monster(p, "MonsterUp", 0, -330, DIR.UP, -350, -310).ActorHeight = 9;
        Foot(p, "Side", -180, 0, TYPE.NORMAL);
        return p;
    }

    // A jumper pad, and at the bottom a booster (or a turbo).
    static GameObject BoostPattern(string name, bool turbo)
    {
        GameObject p = Pattern(name);
        Foot(p, "Normal", 0, 300, TYPE.NORMAL);
        Coin(p, 0, 200, CoinCtrl.TYPE.SILVER);
        GameObject pad = Sprite("Jumper", p, 0, 100, "Item", 60, 20, Scene.Clip("jumper", 0.5f, "Remove"));
        JumperCtrl jumper = pad.AddComponent<JumperCtrl>();
        jumper.Speed = 8;
        jumper.Height = 13;
        jumper.SoundIndex = 13;
        Coin(p, 0, -50, CoinCtrl.TYPE.GOLD);
        Foot(p, "Normal", 0, -100, TYPE.NORMAL);
        Coin(p, 0, -200, CoinCtrl.TYPE.SILVER);
        Foot(p, "Normal", 0, -300, TYPE.NORMAL);
        if (turbo)
            Turbo(p, 0, -380);
        else
            Booster(p, 0, -380);
        Foot(p, "Side", 180, -100, TYPE.NORMAL);
        Coin(p, 180, -200, CoinCtrl.TYPE.GOLD);
        return p;
    }

    // An inactive pattern; FootManager places and shows it.
    static GameObject Pattern(string name)
    {
        GameObject p = Scene.Obj(name, null, 0, 0, "Pattern");
        Scene.Box(p, 10, 10);
        p.SetActive(false);
        return p;
    }

    static FootHoldCtrl Foot(GameObject p, string name, float x, float y, TYPE type, MOVE move = MOVE.NONE, float dis = 0, float speed = 0)
    {
        GameObject obj = Sprite(name, p, x, y, "FootHold", 100, 20, type == TYPE.BROKEN ? Scene.Clip("FoodHoldBroken", 0.5f) : null);
        FootHoldCtrl foot = obj.AddComponent<FootHoldCtrl>();
        foot.FootType = type;
        foot.MoveType = move;
        foot.MoveDis = dis;
        foot.Speed = speed;
        foot.SoundIndex = 9;
        return foot;
    }

    static GameObject Coin(GameObject p, float x, float y, CoinCtrl.TYPE type)
    {
        GameObject obj = Sprite(type == CoinCtrl.TYPE.GOLD ? "GoldCoin" : "SilverCoin", p, x, y, "Item", 30, 30);
        CoinCtrl c = obj.AddComponent<CoinCtrl>();
        c.CoinType = type;
        c.Effect = coinEffect;
        return obj;
    }

    // A coin that rises until EndPos above its parent.
    static GameObject CoinDrop(GameObject p, float x, float y, float end)
    {
        CoinDropCtrl c = Sprite("RisingCoin", p, x, y, "DropItem", 30, 30).AddComponent<CoinDropCtrl>();
        c.SpeedMin = 100;
        c.SpeedMax = 200;
        c.HitEffect = coinEffect;
        c.EndPos = end;
        return c.gameObject;
    }

    static void CoinBox(GameObject p, float x, float y)
    {
        CoinBoxCtrl box = Sprite("CoinBox", p, x, y, "Item", 50, 50).AddComponent<CoinBoxCtrl>();
        box.BG = background;
        box.CoinItem = coinDrop;
        box.Count = 20;
        box.MinPos = -200;
        box.MaxPos = 200;
        box.StartPos = -500;
        box.LoopTime = 0.1f;
        box.HitEffect = hitEffect;
        box.BGColor = new Color(1, 0.85f, 0.3f);
    }

    static void RandomBox(GameObject p, float x, float y)
    {
        RandomBoxCtrl box = Sprite("RandomBox", p, x, y, "Item", 60, 60, Scene.Clip("box_break", 0.04f, "Remove")).AddComponent<RandomBoxCtrl>();
        box.FadeTime = 0.02f;
        box.EatTime = 0.1f;
        box.HitEffect = hitEffect;
        box.Items = randomItems;
        box.Count = 3;
    }

    static GameObject RandomItem(string name, BaseRandomItemCtrl.ITEMTYPE type)
    {
        GameObject obj = Sprite(name, null, 0, 0, "Item", 60, 80);
        BaseRandomItemCtrl item = obj.AddComponent<BaseRandomItemCtrl>();
        item.Type = type;
        item.Time = 3;
        item.HitEffect = hitEffect;
        obj.AddComponent<DestroyCtrl>();
        // Pops out slowly, in reach of the player who broke the box.
        RandomItemMove move = obj.AddComponent<RandomItemMove>();
        move.Height = 2;
        move.Right = 20;
        return obj;
    }

    static GameObject Energy(GameObject p, float x, float y)
    {
        GameObject obj = Sprite("EnergyItem", p, x, y, "Item", 40, 40);
        EnergyItem e = obj.AddComponent<EnergyItem>();
        e.Effect = hitEffect;
        e.SoundIndex = 14;
        obj.AddComponent<DestroyCtrl>();
        return obj;
    }

    static void Shield(GameObject p, float x, float y, ShieldCtrl.STATE state)
    {
        ShieldCtrl s = Sprite(state == ShieldCtrl.STATE.NONE ? "Shield" : "AttackShield", p, x, y, "Shield", 60, 60).AddComponent<ShieldCtrl>();
        s.State = state;
        s.AttackCount = 2;
        s.LifeTime = 12;
        s.BlinkTime = 8;
        s.BlinkStep = 0.2f;
        s.HitEffect = hitEffect;
    }

    // The boosters float away and go on their own: OutCtrl leaves them (DontHideItem).
    static GameObject Booster(GameObject p, float x, float y)
    {
        GameObject obj = Sprite("BoostItem", p, x, y, "DontHideItem", 50, 50, Scene.Clip("booster", 1), Scene.Clip("Ani_Booster", 1));
        Scene.Obj("Particle", obj).AddComponent<ParticleSystem>();
        BoostItemCtrl b = obj.AddComponent<BoostItemCtrl>();
        b.Height = 14;
        b.Speed = 10;
        b.HItEffect = hitEffect;
        return obj;
    }

    static GameObject Turbo(GameObject p, float x, float y)
    {
        GameObject obj = Sprite("TurboItem", p, x, y, "DontHideItem", 50, 50);
        Scene.Obj("Particle", obj).AddComponent<ParticleSystem>();
        GameObject flame = Sprite("Flame", obj, 0, -40, null, 0, 0);
        flame.SetActive(false);
        BoostItem2Ctrl b = obj.AddComponent<BoostItem2Ctrl>();
        b.Height = 16;
        b.Speed = 12;
        b.HitEffect = hitEffect;
        b.Booster = new[] { flame };
        return obj;
    }

    // A monster moving from start to end (x for left and right, y above the pattern for up and down).
    static MonsterCtrl Monster(GameObject p, string name, float x, float y, DIR dir, float start, float end)
    {
        GameObject obj = Sprite(name, p, x, y, "Enemy", 60, 60, Scene.Clip("monster_move", 1), Scene.Clip("monster_dead", 1));
        obj.AddComponent<DestroyCtrl>();
        MonsterCtrl m = obj.AddComponent<MonsterCtrl>();
        m.MoveType = dir;
        m.Speed = 60;
        m.BounsRange = 10;
        m.BounsSpeed = 20;
        m.ActorSpeed = 8;
        m.ActorHeight = 11;
        m.StartPos = start;
        m.EndPos = end;
        m.MonsterNavi = navi;
        m.HitEffect = hitEffect;
        m.CoinItem = coin;
        m.CoinCount = 5;
        return m;
    }

    static void Decoration(string name, BGActorMove.MOVE_DIR dir, float x, float start, float end, float range, float speed, float delay)
    {
        BGActorMove move = Sprite(name, background, x, start, null, 0, 0).AddComponent<BGActorMove>();
        move.MoveType = dir;
        move.StartPos = start;
        move.EndPos = end;
        move.MoveRange = range;
        move.Speed = speed;
        move.Opacity = 0.8f;
        move.Fadein = 0.05f;
        move.FadeOut = 0.05f;
        move.DelayTime = delay;
    }

    // An icon of a bought item in the play menu, and the effect shown when it is spent.
    static ListItem Icon(string name, GameObject parent, float x)
    {
        GameObject effect = Sprite(name + "Effect", null, 0, 0, null, 0, 0);
        effect.AddComponent<ScaleEffect>();
        GameObject icon = Scene.Sprite<UISprite>(name, parent, "icon_" + name, x, 0.8f).gameObject;
        return new ListItem { Name = name, Item = icon, Effect = effect };
    }

    static GameObject Best()
    {
        BestEffect best = Sprite("BestEffect", null, 0, 0, null, 0, 0).AddComponent<BestEffect>();
        best.StartPos = -500;
        best.EndPos = -200;
        best.Speed = 400;
        best.DealytTime = 1.5f;
        return best.gameObject;
    }

    // An effect that fades and goes when its clip ends.
    static GameObject Effect(string name)
    {
        GameObject obj = Sprite(name, null, 0, 0, null, 0, 0, Scene.Clip(name, 0.3f, "Remove"));
        obj.GetComponent<exSpriteAnimation>().playAutomatically = true;
        obj.AddComponent<CoinEffectCtrl>().FadeTime = 0.02f;
        return obj;
    }

    static BGColor Tint(int count, float r, float g, float b)
    {
        return new BGColor { TargetCount = count, Color = new Color(r, g, b) };
    }

    // A blank sprite with its clips (the first is the default) and, for a size, a trigger box;
    // without a parent a template.
    static GameObject Sprite(string name, GameObject parent, float x, float y, string tag, float w, float h, params exSpriteAnimClip[] clips)
    {
        GameObject obj = parent == null ? Scene.Prefab(name, tag) : Scene.Obj(name, parent, x, y, tag);
        if (parent == null)
            obj.transform.localPosition = new Vector3(x, y, 0);
        obj.AddComponent<exSprite>();
        exSpriteAnimation anim = obj.AddComponent<exSpriteAnimation>();
        foreach (exSpriteAnimClip clip in clips)
            if (clip != null)
                anim.animations.Add(clip);
        if (w > 0)
            Scene.Box(obj, w, h);
        return obj;
    }
}
