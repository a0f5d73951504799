// The title's jobs that need no server, driven with the example's commands on level 0.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using UnityEngine;
using Xunit;

/// <summary>
/// Checks title-screen behavior that needs no server. Most tests open a Session on the default
/// closed proxy and run typed commands such as wait, send, scroll, type and ok. They then assert on
/// printed output, PlayerPrefs and objects found by name. Prefs dictionaries seed saved settings
/// and counters before the game starts. One test instead starts Example.dll as a child dotnet
/// process and feeds it commands on standard input, checking that it exits.
/// </summary>
public class TitleTests
{
    static GameObject Find(string name)
    {
        return GameObject.Find(name);
    }

    static UITitleEventCtrl Title()
    {
        return Find("UIEvent").GetComponent<UITitleEventCtrl>();
    }

    [Fact]
    public void TheBannerIsCreatedShownOnTheTitleAndHiddenInTheGameCenter()
    {
        using (var s = new Session())
        {
            // Only the order is checked: created, then shown, then hidden by the game center, then
            // shown again after CallBackBT.
            s.Run("wait 1", "send UIEvent CallGameCenterUI", "send UIEvent CallBackBT");
            string output = s.Text;
            int created = output.IndexOf("[banner] created");
            int shown = output.IndexOf("[banner] shown");
            int hidden = output.IndexOf("[banner] hidden");
            // IndexOf gives -1 for a missing line, which also fails these comparisons.
            Assert.True(created >= 0 && created < shown && shown < hidden, output);
            Assert.True(output.LastIndexOf("[banner] shown") > hidden, output);
        }
    }

    [Fact]
    public void OptionsSwitchAndSaveTheMusicAndTheEffects()
    {
        using (var s = new Session())
        {
            s.Run("wait 1", "send UIEvent CallOptionUI");
            Assert.Contains("[music] play bgm_title", s.Text);
            SoundBT bt = Title().OptionBT;
            Assert.True(bt.BGM_On.activeSelf && bt.FX_On.activeSelf);
            // Turning music off must print a stop. Both switches write 0 to the BGM and FX prefs
            // and swap the On and Off objects.
            Assert.Contains("[music] stop", s.Run("send UIEvent CallBGMOff", "send UIEvent CallFxOff"));
            Assert.True(bt.BGM_Off.activeSelf && !bt.BGM_On.activeSelf);
            Assert.True(bt.FX_Off.activeSelf && !bt.FX_On.activeSelf);
            Assert.Equal(0, PlayerPrefs.GetInt("BGM"));
            Assert.Equal(0, PlayerPrefs.GetInt("FX"));
            Assert.Contains("[music] play bgm_title", s.Run("send UIEvent CallBGMOn"));
            Assert.Equal(1, PlayerPrefs.GetInt("BGM"));
        }
    }

    [Fact]
    public void WithMusicAndEffectsOffNothingPlaysUntilEffectsAreOn()
    {
        // Both saved as 0, so the title starts silent and SoundManager Play 1 stays quiet until
        // CallFXOn.
        var prefs = new Dictionary<string, object> { ["BGM"] = 0, ["FX"] = 0 };
        using (var s = new Session(prefs))
        {
            string output = s.Run("wait 1", "send UIEvent CallOptionUI", "send SoundManager Play 1");
            Assert.DoesNotContain("[music] play", output);
            Assert.DoesNotContain("[sound]", output);
            Assert.True(Title().OptionBT.BGM_Off.activeSelf && Title().OptionBT.FX_Off.activeSelf);
            Assert.Contains("[sound] play", s.Run("send UIEvent CallFXOn", "send SoundManager Play 1"));
        }
    }

    [Fact]
    public void StatsShowTheSavedCounts()
    {
        var prefs = new Dictionary<string, object>
        {
            ["TotalGamesPalyedCount"] = 7, ["TotalMoveDistance"] = 12345, ["BestMoveDistance"] = 4321,
            ["MonsterKilled"] = 55, ["BossMonsterKilled"] = 3,
        };
        using (var s = new Session(prefs))
        {
            s.Run("wait 1", "send UIEvent CallStateUI");
            UITitleEventCtrl ui = Title();
            Assert.True(ui.StateUI.activeInHierarchy);
            Assert.Equal("7", ui.TotalGamePlayed.text);
            // Distances get " m" appended; counts are shown as bare numbers.
            Assert.Equal("12345 m", ui.TotalDistance.text);
            Assert.Equal("4321 m", ui.BestDistance.text);
            Assert.Equal("55", ui.MonsterKilled.text);
            Assert.Equal("3", ui.BossMonsterKilled.text);
        }
    }

    [Fact]
    public void HelpShowsItsViewScrolledToTheTop()
    {
        using (var s = new Session())
        {
            // The help view is scrolled to 0.7 and closed; reopening it must reset the scroll bar
            // to 0.
            s.Run("wait 1", "send UIEvent CallHelpUI", "scroll HelpScrollBar 0.7", "send UIEvent CallBackBT");
            s.Run("send UIEvent CallHelpUI");
            Assert.True(Find("HelpView") != null);
            Assert.Equal(0f, Find("HelpScrollBar").GetComponent<UIScrollBar>().scrollValue);
        }
    }

    [Fact]
    public void BuyingTheFullVersionOpensTheStorePageOnOk()
    {
        using (var s = new Session())
        {
            Assert.Contains("[dialog] Buy", s.Run("wait 1", "send UIEvent CallBuyFullMessage"));
            Assert.Contains("[web] market://details?id=", s.Run("ok"));
        }
    }

    [Fact]
    public void StartingAGameCountsItAnimatesFadesAndLoadsLevel1()
    {
        using (var s = new Session())
        {
            // Two seconds after the start, the game is counted, StartBT is gone and Actor2 cries.
            // At 4 seconds the fade has begun but level 1 is not loaded. At 5.5 seconds it must be
            // loaded.
            s.Run("wait 1", "send UIEvent GameStartBT", "wait 2");
            Assert.Equal(1, PlayerPrefs.GetInt("TotalGamesPalyedCount"));
            Assert.Null(Find("StartBT"));
            Assert.True(Find("Actor2").GetComponent<exSpriteAnimation>().playing?.name == "ch_female_cry");
            s.Run("wait 2");
            Assert.True(Find("CameraFade").GetComponent<CameraFade>().color.a > 0.1f);
            Assert.DoesNotContain("[level] load 1", s.Text);
            Assert.Contains("[level] load 1", s.Run("wait 1.5"));
            Assert.True(Find("FootManager"));
        }
    }

    [Fact]
    public async System.Threading.Tasks.Task TheBackKeyAsksAndOkSavesAndQuits()
    {
        // A prefs path of the test's own, passed by PLAYERPREFS_FILE, so the file can be read
        // after the child exits.
        string prefs = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".json");
        var start = new ProcessStartInfo("dotnet", "\"" + Path.Combine(AppContext.BaseDirectory, "Example.dll") + "\"")
        {
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
        };
        start.Environment["PLAYERPREFS_FILE"] = prefs;
        start.Environment["http_proxy"] = "http://127.0.0.1:9";
        using (Process game = Process.Start(start))
        {
            // Output is read before input is written, so a full stdout pipe cannot stall the
            // child.
            var output = game.StandardOutput.ReadToEndAsync();
            // The input stays open: only Quit can end the program.
            game.StandardInput.Write("key Escape\nok\n");
            game.StandardInput.Flush();
            // Allows up to 60 seconds; a child that still runs is killed so none is left behind,
            // then the test fails.
            bool ended = game.WaitForExit(60000);
            if (!ended)
                game.Kill();
            Assert.True(ended, "still running");
            Assert.Contains("[dialog] Quit", await output);
            // A DeviceID in the file shows that ok saved the prefs before quitting.
            Assert.Contains("DeviceID", File.ReadAllText(prefs));
        }
        File.Delete(prefs);
    }

    [Fact]
    public void BackCancelAndLoadingSwitchTheMenus()
    {
        using (var s = new Session())
        {
            s.Run("wait 1", "send UIEvent CallOptionUI", "send UIEvent CallCountrySelectUI");
            UITitleEventCtrl ui = Title();
            Assert.True(ui.CountrySelectUI.activeSelf && !ui.OptionUI.activeSelf);
            s.Run("send UIEvent CallCancelBT");
            Assert.True(ui.OptionUI.activeSelf && !ui.CountrySelectUI.activeSelf);
            // Loading true hides the options panel and false brings it back.
            s.Run("send UIEvent CallLodingUI true");
            Assert.False(ui.OptionUI.activeSelf);
            s.Run("send UIEvent CallLodingUI false");
            Assert.True(ui.OptionUI.activeSelf);
            s.Run("send UIEvent CallBackBT");
            Assert.True(ui.MainTitleUI.activeSelf && ui.FrontBG.activeSelf && !ui.OptionUI.activeSelf);
        }
    }

    [Fact]
    public void TheScreenIsFittedKeptOnAndTheTitleEffectsAnimate()
    {
        using (var s = new Session())
        {
            // After a second the background must be fitted to a width of 480 and sleep turned off.
            s.Run("wait 1");
            Assert.Equal(480f, Find("Background").GetComponent<exSprite>().width);
            Assert.Contains("[screen] never sleeps", s.Text);
            UISprite store = Find("BuyBT").GetComponent<UISprite>();
            Transform bubble = Find("MsgBuble").transform;
            var names = new HashSet<string>();
            var angles = new HashSet<int>();
            // Thirty steps of 0.02 s sample 0.6 s. The store button must show exactly two sprites,
            // and the bubble's z angle must be exactly 15 or 345, that is plus or minus 15
            // degrees.
            for (int i = 0; i < 30; i++)
            {
                s.Run("wait 0.02");
                names.Add(store.spriteName);
                angles.Add((int)Math.Round(bubble.eulerAngles.z));
            }
            Assert.Equal(new HashSet<string> { "bt_store_1", "bt_store_2" }, names);
            Assert.Equal(new HashSet<int> { 15, 345 }, angles);
        }
    }

    [Fact]
    public void MenuButtonsTintWhileEnabledAndTheLanguageListSwitchesTheLanguage()
    {
        using (var s = new Session())
        {
            // StartBT takes the light blue hover tint (0.8, 0.8, 1); MoreGamesBT must stay grey
            // instead.
            s.Run("wait 1", "send StartBT OnHover true", "send MoreGamesBT OnHover true", "wait 0.2");
            Assert.Equal(new Color(0.8f, 0.8f, 1f, 1f), Find("StartBT").GetComponent<UISprite>().color);
            Assert.Equal(Color.grey, Find("MoreGamesBT").GetComponent<UISprite>().color);

            s.Run("send UIEvent CallOptionUI", "send LanguageBT OnClick");
            UIPopupList list = Find("LanguageSelect").GetComponent<UIPopupList>();
            Assert.Equal(new[] { "English", "Korean", "Japanese" }, list.items);
            // Setting selection directly must switch the language at once; CloseBT must then
            // remove the popup.
            list.selection = "Korean";
            Assert.Equal("Korean", Localization.instance.currentLanguage);
            s.Run("send CloseBT OnClick");
            Assert.Null(Find("LanguageSelect"));
        }
    }
}
