/*
 * Level 0, the title, built in code as its scene would be: the managers, the menus that
 * UITitleEventCtrl switches, the ranking list, the country buttons, the start animation and the
 * title's effects. Art is blank placeholders.
 */
using UnityEngine;

public static class Level0
{
    // The nations named in GameCtrl's comment on NationType.
    static readonly string[] Nations = { "USA", "ENG", "GER", "FRN", "ITA", "SPN", "KOR", "RUS", "JPN" };

    public static void Build()
    {
        // Managers first: their Start runs before the Start of the objects that use them.
        Scene.Obj("NetManager").AddComponent<NetCtrl>();
        Scene.Obj("GameManager").AddComponent<GameCtrl>();
        DataCtrl data = Scene.Obj("DataManager").AddComponent<DataCtrl>();
        // The same effects as in the game (the title plays none of its own) and the two tunes.
        SoundCtrl sound = Scene.Obj("SoundManager").AddComponent<SoundCtrl>();
        sound.SoundFiles = new AudioClip[22];
        for (int i = 0; i < sound.SoundFiles.Length; i++)
            sound.SoundFiles[i] = Scene.Audio("sound_" + i);
        sound.BGSoundFiles = new[] { Scene.Audio("bgm_title"), Scene.Audio("bgm_game") };

        Scene.Obj("Main Camera", null, 0, 0, "MainCamera").AddComponent<Camera>().orthographicSize = 400;
        Scene.Obj("CameraRatio").AddComponent<GameMgr>();
        Scene.Obj("ScreenRatio").AddComponent<ScreenRatio>();
        GameObject bg = Scene.Obj("Background", null, 0, 0, "BG");
        bg.AddComponent<exSprite>().width = 512;
        bg.AddComponent<AutoBGSize>();

        Localization local = Scene.Obj("Localization").AddComponent<Localization>();
        local.languages = new[] { Text("English"), Text("Korean"), Text("Japanese") };

        GameObject ui = Scene.Obj("UIRoot");
        GameObject front = Sprite("FrontBG", ui, "front_bg", 0, 0);

        // Main title: the menu buttons, the store button with its bubble.
        GameObject title = Scene.Obj("MainTitleUI", ui);
        GameObject startBT = Button("StartBT", title, "bt_start", 0, -100, 200, 80);
        Button("OptionBT", title, "bt_option", -150, -250, 80, 80);
        Button("StateBT", title, "bt_state", -50, -250, 80, 80);
        Button("GameCenterBT", title, "bt_gamecenter", 50, -250, 80, 80);
        Button("HelpBT", title, "bt_help", 150, -250, 80, 80);
        GameObject buy = Button("BuyBT", title, "bt_store_1", -60, -350, 160, 60);
        StoreAnimation store = buy.AddComponent<StoreAnimation>();
        store.Sprite = buy.GetComponent<UISprite>();
        store.NextSpriteName = "bt_store_2";
        Sprite("MsgBuble", title, "msg_buble", 60, -310).AddComponent<MsgBubleEffect>();
        // Not offered in this version: shown in the disabled colour.
        Button("MoreGamesBT", title, "bt_moregames", 150, -350, 100, 60, false);

        // Options: music and effects switches, nickname, country, language.
        GameObject option = Scene.Obj("OptionUI", ui);
        SoundBT soundBT = new SoundBT();
        soundBT.BGM_On = Sprite("BGM_On", option, "bt_bgm_on", -80, 150);
        soundBT.BGM_Off = Sprite("BGM_Off", option, "bt_bgm_off", -80, 150);
        soundBT.FX_On = Sprite("FX_On", option, "bt_fx_on", 80, 150);
        soundBT.FX_Off = Sprite("FX_Off", option, "bt_fx_off", 80, 150);
        UILabel nick = Scene.Label("NickNameLabel", option, "", -40, 50);
        Sprite("NickNameBT", option, "bt_nickname", 150, 50);
        soundBT.Country = Sprite("CountryBT", option, "flag_NONE", 0, -50).GetComponent<UISprite>();
        GameObject languages = Sprite("LanguageSelect", option, "popup", 0, -150);
        languages.AddComponent<LanguageSelection>();
        Activate(Sprite("CloseBT", languages, "bt_close", 120, 0), languages, false);
        languages.SetActive(false);
        Activate(Sprite("LanguageBT", option, "bt_language", 0, -150), languages, true);
        Sprite("BackBT", option, "bt_back", 0, -300);

        // Country list: one button a nation, labelled from its flag.
        GameObject countries = Scene.Obj("CountrySelectUI", ui);
        for (int i = 0; i < Nations.Length; i++)
        {
            GameObject country = Scene.Obj("Country_" + Nations[i], countries, 0, 300 - i * 60);
            Scene.Label("CountryName", country, "", 40, 0);
            Scene.Sprite<UISprite>("CountryImage", country, "flag_" + Nations[i], -60, 0);
            country.AddComponent<LoadCountryNameCtrl>();
        }
        Sprite("CancelBT", countries, "bt_cancel", 0, -300);

        // Stats.
        GameObject state = Scene.Obj("StateUI", ui);
        UILabel played = Scene.Label("TotalGamePlayed", state, "", 100, 200);
        UILabel total = Scene.Label("TotalDistance", state, "", 100, 130);
        UILabel best = Scene.Label("BestDistance", state, "", 100, 60);
        UILabel killed = Scene.Label("MonsterKilled", state, "", 100, -10);
        UILabel bossKilled = Scene.Label("BossMonsterKilled", state, "", 100, -80);
        Sprite("BackBT", state, "bt_back", 0, -300);

        // Game Center: the ranking tabs; the list itself is RankUI.
        GameObject center = Scene.Obj("GameCenterUI", ui);
        RankBT tabs = new RankBT();
        tabs.WeekBT = Scene.Sprite<UISlicedSprite>("WeekBT", center, "tab_week", -150, 330);
        tabs.BestBT = Scene.Sprite<UISlicedSprite>("BestBT", center, "tab_best", 0, 330);
        tabs.TotalBT = Scene.Sprite<UISlicedSprite>("TotalBT", center, "tab_total", 150, 330);
        Sprite("BackBT", center, "bt_back", 0, -350);

        GameObject rank = Scene.Obj("RankUI", ui);
        GameObject grid = Scene.Obj("Grid", rank, 0, 220);
        grid.AddComponent<UIGrid>().cellHeight = 60;
        UIScrollBar rankBar = Scene.Obj("ScrollBar", rank, 220, 0).AddComponent<UIScrollBar>();
        GameObject myRank = Scene.Obj("MyRank", rank, 0, -270);
        RankRow(myRank);
        GameObject weekTime = Scene.Obj("WeekTimeUI", rank, 0, 280);
        UILabel weekLabel = Scene.Label("WeekTimeLabel", weekTime);

        // Help: the page view and its scroll bar.
        GameObject help = Scene.Obj("HelpUI", ui);
        Scene.Obj("HelpScrollBar", help, 220, 0).AddComponent<UIScrollBar>();
        Sprite("BackBT", help, "bt_back", 0, -350);
        GameObject helpView = Scene.Obj("HelpView", ui);
        Sprite("HelpPage", helpView, "help_page", 0, 0);

        // One ranking row, copied for each entry.
        GameObject item = Scene.Prefab("Item");
        RankRow(item);
        RankCtrl ranking = Scene.Obj("RankManager").AddComponent<RankCtrl>();
        ranking.Item = item;
        ranking.Grid = grid;
        ranking.ScrollBar = rankBar;
        ranking.MyRank = myRank;
        ranking.WeekTimeLabel = weekLabel;
        ranking.WeekTimeUI = weekTime;

        UITitleEventCtrl events = Scene.Obj("UIEvent").AddComponent<UITitleEventCtrl>();
        events.TotalGamePlayed = played;
        events.TotalDistance = total;
        events.BestDistance = best;
        events.MonsterKilled = killed;
        events.BossMonsterKilled = bossKilled;
        events.OptionBT = soundBT;
        events.FrontBG = front;
        events.MainTitleUI = title;
        events.OptionUI = option;
        events.CountrySelectUI = countries;
        events.StateUI = state;
        events.GameCenterUI = center;
        events.RankUI = rank;
        events.HelpUI = help;
        events.HelpView = helpView;
        events.NickNameLabel = nick;
        events.m_DataCtrl = data;
        events.m_RankCtrl = ranking;
        events.RankBTs = tabs;

        // The start: the logo leaves, monsters drop past the crying girl, the diver dives.
        GameObject anim = Scene.Obj("StartAnimation");
        StartAnimation start = anim.AddComponent<StartAnimation>();
        start.BG = bg;
        start.StartBT = startBT;
        start.Logo = Actor("Logo", anim, 0, 250);
        start.MainTitle = Actor("MainTitle", anim, 0, 0);
        start.Frame = Actor("Frame", anim, 0, 0);
        start.Actor1 = Actor("Actor1", anim, -120, 150);
        start.Actor2 = Actor("Actor2", anim, 120, 150);
        exSpriteAnimation cry = start.Actor2.AddComponent<exSpriteAnimation>();
        cry.animations.Add(Scene.Clip("ch_female_cry", 2));
        start.Monster1 = Actor("Monster1", anim, -100, 500, false);
        start.Monster2 = Actor("Monster2", anim, 100, 560, false);
        start.Player = Actor("Player", anim, 0, 450, false);
        start.HelpMessage = Actor("HelpMessage", anim, 150, 220, false);
        start.LodingActor = Actor("LodingActor", anim, 0, -200, false);
    }

    static TextAsset Text(string name)
    {
        TextAsset text = new TextAsset();
        text.name = name;
        return text;
    }

    static GameObject Sprite(string name, GameObject parent, string sprite, float x, float y)
    {
        return Scene.Sprite<UISprite>(name, parent, sprite, x, y).gameObject;
    }

    static GameObject Actor(string name, GameObject parent, float x, float y, bool active = true)
    {
        GameObject obj = Scene.Obj(name, parent, x, y);
        obj.AddComponent<exSprite>();
        obj.SetActive(active);
        return obj;
    }

    // A menu button: a sprite with a box, tinted as it is hovered or pressed; a disabled one (box
    // off) shows its disabled colour. Made inactive first, as UIButton's OnEnable reads the fields.
    static GameObject Button(string name, GameObject parent, string sprite, float x, float y, float w, float h, bool enabled = true)
    {
        GameObject obj = Scene.Obj(name, parent, x, y);
        obj.SetActive(false);
        obj.AddComponent<UISlicedSprite>().spriteName = sprite;
        Scene.Box(obj, w, h).enabled = enabled;
        obj.AddComponent<UIButton>().tweenTarget = obj;
        obj.SetActive(true);
        return obj;
    }

    // A button that shows (state true) or hides its target on click.
    static void Activate(GameObject button, GameObject target, bool state)
    {
        UIButtonActivate activate = button.AddComponent<UIButtonActivate>();
        activate.target = target;
        activate.state = state;
    }

    // The children of a ranking row that RankCtrl fills by name.
    static void RankRow(GameObject row)
    {
        Scene.Label("Number_Label", row, "", -180, 0);
        Scene.Sprite<UISprite>("CountryImg", row, "flag_NONE", -120, 0);
        Scene.Label("Name_Label", row, "", -20, 0);
        Scene.Label("Distance_Label", row, "", 150, 0);
        for (int i = 1; i <= 3; i++)
            Scene.Sprite<UISprite>("Crown_" + i, row, "crown_" + i, -180, 0).gameObject.SetActive(false);
    }
}
