// The title's online jobs, against the game server stand-in started in the test process.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Json;
using UnityEngine;
using Xunit;

/// <summary>
/// Exercises the title screen's online features against a GameServer.Server started in the test
/// process. Most tests first call Serve, which can seed a JSON data file with users and scores,
/// starts the server on a free port and keeps the proxy URL. Each Session is then opened with that
/// proxy, so the game's requests reach this server. Tests assert on GameCtrl statics, PlayerPrefs
/// and scene objects after typed commands. Dispose stops the server, if one was started, and
/// deletes the data file.
/// </summary>
public class OnlineTests : IDisposable
{
    /// <summary>
    /// Unique per test instance, so tests never share a data file; it is only written when Serve
    /// gets users.
    /// </summary>
    readonly string data = Path.Combine(Path.GetTempPath(), "server-" + Guid.NewGuid() + ".json");
    /// <summary>
    /// Stays null in the one test that never calls Serve, which is why Dispose checks it.
    /// </summary>
    GameServer.Server server;
    /// <summary>
    /// Filled by Session.Serve and passed to each Session in place of its default closed port.
    /// </summary>
    string proxy;

    // Starts the server on a free port, its data file seeded with these users and scores.
    void Serve(object users = null, object scores = null)
    {
        if (users != null)
            File.WriteAllText(data, JsonSerializer.Serialize(new { Users = users, Scores = scores ?? new object[0] }));
        server = Session.Serve(data, out proxy);
    }

    public void Dispose()
    {
        if (server != null)
            server.Stop();
        // File.Delete does not throw when the file was never written, as happens when Serve got no
        // users.
        File.Delete(data);
    }

    /// <summary>
    /// AuthCode is derived from the serial number, so User(2, ...) gets "code2".
    /// </summary>
    static object User(int sn, string id, string nick)
    {
        return new { UserSN = sn, UserID = id, AuthCode = "code" + sn, NickName = nick, NationType = "USA" };
    }

    /// <summary>
    /// Prefs that already hold a DeviceID with IsNewUser 0, so the game logs in as the seeded user
    /// whose UserID equals id.
    /// </summary>
    static Dictionary<string, object> Device(string id)
    {
        return new Dictionary<string, object> { ["DeviceID"] = id, ["IsNewUser"] = 0 };
    }

    // A part of a ranking row by name, as RankCtrl looks it up.
    static Transform Part(Transform row, string name)
    {
        // Enumerating a Transform yields only its direct children, so deeper parts are not found
        // and null comes back.
        foreach (Transform t in row)
            if (t.name == name)
                return t;
        return null;
    }

    static UITitleEventCtrl Title()
    {
        return GameObject.Find("UIEvent").GetComponent<UITitleEventCtrl>();
    }

    [Fact]
    public void LoginAsksTheDeviceIdOnceAndFillsTheUser()
    {
        // The first Session has no prefs file, so the game must create and store a DeviceID and
        // get a new user. The second starts with that id and must return the same UserSN.
        Serve();
        int sn;
        string id;
        using (var s = new Session(null, proxy))
        {
            s.Run("wait 1");
            sn = GameCtrl.UserSN;
            id = PlayerPrefs.GetString("DeviceID");
            Assert.True(sn > 0, s.Text);
            Assert.Equal(id, GameCtrl.DeviceID);
            Assert.NotEqual(string.Empty, GameCtrl.UserAuthCode);
            Assert.False(string.IsNullOrEmpty(GameCtrl.NickName));
            // Three letters, as in "USA"; the "Unknown" value Session resets it to would fail.
            Assert.Equal(3, GameCtrl.NationType.Length);
            // The default of 1 makes this fail if the key was never written.
            Assert.Equal(0, PlayerPrefs.GetInt("IsNewUser", 1));
        }
        using (var s = new Session(Device(id), proxy))
        {
            s.Run("wait 1");
            Assert.Equal(sn, GameCtrl.UserSN);
        }
    }

    [Fact]
    public void ALoginReplyWithoutResultOrWithAnErrorChangesNothing()
    {
        Serve();
        using (var s = new Session(null, proxy))
        {
            s.Run("wait 1");
            int sn = GameCtrl.UserSN;
            string nick = GameCtrl.NickName;
            // A reply without Result must report a connection failure. One with Result and Message
            // must show that message. Neither may replace the logged-in user, so UserSN 77 is not
            // taken.
            Assert.Contains("Server Connection Fail!", s.Run("send GameManager CallBackLogin {\"UserSN\":\"77\"}"));
            Assert.Contains("Invalid user.", s.Run("send GameManager CallBackLogin {\"Result\":\"101\",\"Message\":\"Invalid user.\"}"));
            Assert.Equal(sn, GameCtrl.UserSN);
            Assert.Equal(nick, GameCtrl.NickName);
        }
    }

    [Fact]
    public void LastWeeksWinnerIsOfferedPearlsOnce()
    {
        DateTime now = DateTime.UtcNow;
        // (DayOfWeek + 6) % 7 counts days since Monday. With 3 more, this always lands on last
        // week's Friday; on a Wednesday, 2 + 3 = 5 days back.
        DateTime lastWeek = now.Date.AddDays(-(((int)now.DayOfWeek + 6) % 7) - 3);
        Serve(new[] { User(1, "dev1", "Winner"), User(2, "dev2", "Second") },
              new[] { new { UserSN = 1, Score = 900, Time = lastWeek }, new { UserSN = 2, Score = 500, Time = lastWeek } });
        var prefs = Device("dev1");
        // Three coins beforehand, so the 20 Pearls reward must show as 23 and is added, not set.
        prefs["GoldCoin"] = 3;
        using (var s = new Session(prefs, proxy))
        {
            Assert.Contains("Last week ranked No.1 / Reward : 20Pearls", s.Run("wait 1"));
            Assert.Contains("completePrevReward.php -> 0", s.Run("ok"));
            Assert.Equal(23, PlayerPrefs.GetInt("GoldCoin"));
        }
        // A fresh prefs file without the reward; only the server can know it was taken, so no
        // second offer may appear.
        using (var s = new Session(Device("dev1"), proxy))
            Assert.DoesNotContain("Congratulations", s.Run("wait 1"));
    }

    [Fact]
    public void ANewNicknameIsStoredAndATakenOneRefused()
    {
        Serve(new[] { User(1, "dev1", "Diver1"), User(2, "dev2", "Taken") });
        using (var s = new Session(Device("dev1"), proxy))
        {
            // CallNinkNameChangeBT opens the nickname dialog and "type" answers it. Retrying with
            // user 2's name must show an error and keep "Nemo".
            s.Run("wait 1", "send UIEvent CallOptionUI");
            Assert.Contains("[dialog] NickName", s.Run("send UIEvent CallNinkNameChangeBT"));
            s.Run("type Nemo");
            Assert.Equal("Nemo", GameCtrl.NickName);
            Assert.Equal("Nemo", Title().NickNameLabel.text);
            s.Run("send UIEvent CallNinkNameChangeBT");
            Assert.Contains("[dialog] Error:", s.Run("type Taken"));
            Assert.Equal("Nemo", GameCtrl.NickName);
        }
    }

    [Fact]
    public void AChosenCountryIsConfirmedStoredAndShown()
    {
        Serve(new[] { User(1, "dev1", "Diver1") });
        using (var s = new Session(Device("dev1"), proxy))
        {
            s.Run("wait 1", "send UIEvent CallOptionUI", "send UIEvent CallCountrySelectUI");
            // A choice first asks for confirmation; only "ok" stores it, sets the "flag_" sprite
            // and returns to the options panel.
            Assert.Contains("Selected : KOR", s.Run("send UIEvent CallCountryChangeBT Country_KOR"));
            s.Run("ok");
            Assert.Equal("KOR", GameCtrl.NationType);
            Assert.Equal("flag_KOR", Title().OptionBT.Country.spriteName);
            Assert.True(Title().OptionUI.activeSelf);
        }
    }

    [Fact]
    public void NotLoggedInTheCountryAndTheRankingRefuse()
    {
        // No proxy, so requests hit the closed default port and both the country change and the
        // ranking must fail.
        using (var s = new Session())
        {
            s.Run("wait 1", "send UIEvent CallOptionUI", "send UIEvent CallCountrySelectUI", "send UIEvent CallCountryChangeBT Country_GER");
            Assert.Contains("[dialog] Error: Server Connection Fail!", s.Run("ok"));
            Assert.Contains("Ranking list can not be imported.", s.Run("send UIEvent CallGameCenterUI"));
        }
    }

    [Fact]
    public void TheWeekRankingShowsCrownsTheOwnRowAndPagesPastThirty()
    {
        var users = new List<object>();
        var scores = new List<object>();
        for (int i = 1; i <= 40; i++)
        {
            users.Add(User(i, "dev" + i, "Diver" + i));
            // Score 1000 - i puts Diver1 first with 999 and the logged-in dev2 second with 998.
            scores.Add(new { UserSN = i, Score = 1000 - i, Time = DateTime.UtcNow });
        }
        Serve(users, scores);
        using (var s = new Session(Device("dev2"), proxy))
        {
            s.Run("wait 1", "send UIEvent CallGameCenterUI", "wait 1");
            RankCtrl rank = GameObject.Find("RankManager").GetComponent<RankCtrl>();
            Transform first = rank.Grid.transform.GetChild(0);
            Assert.True(Part(first, "Crown_1").gameObject.activeSelf);
            Assert.Equal("Diver1", Part(first, "Name_Label").GetComponent<UILabel>().text);
            // Row 1 is the logged-in user's own row, drawn yellow.
            Assert.Equal(Color.yellow, Part(rank.Grid.transform.GetChild(1), "Name_Label").GetComponent<UILabel>().color);
            Assert.Equal("998", Part(rank.MyRank.transform, "Distance_Label").GetComponent<UILabel>().text);
            Assert.StartsWith("Ends in : ", rank.WeekTimeLabel.text);
            Assert.NotEqual(Color.white, Title().RankBTs.WeekBT.color);
            int shown = rank.Grid.transform.childCount;
            // Scrolling to the end must load more rows, so the last row's number exceeds the count
            // shown before.
            s.Run("scroll ScrollBar 1");
            string last = Part(rank.Grid.transform.GetChild(rank.Grid.transform.childCount - 1), "Number_Label").GetComponent<UILabel>().text;
            Assert.True(int.Parse(last) > shown, last);
            s.Run("send UIEvent CallBestRank");
            Assert.NotEqual(Color.white, Title().RankBTs.BestBT.color);
            Assert.False(rank.WeekTimeUI.activeSelf);
            // A wrong auth code must make the next ranking request end in an error dialog.
            GameCtrl.UserAuthCode = "stale";
            Assert.Contains("[dialog] Error: ", s.Run("send UIEvent CallTotalRank"));
        }
    }

    [Fact]
    public void ALongRankingPagesAgainAfterAShortOne()
    {
        var users = new List<object> { User(1, "dev1", "Diver1") };
        var scores = new List<object> { new { UserSN = 1, Score = 10, Time = DateTime.UtcNow } };
        for (int i = 2; i <= 40; i++)
        {
            users.Add(User(i, "dev" + i, "Diver" + i));
            // Dated a week back, so these scores miss the week list, which then shows only user 1.
            scores.Add(new { UserSN = i, Score = 1000 - i, Time = DateTime.UtcNow.AddDays(-7) });
        }
        Serve(users, scores);
        using (var s = new Session(Device("dev1"), proxy))
        {
            s.Run("wait 1", "send UIEvent CallGameCenterUI", "wait 1");
            Transform grid = GameObject.Find("RankManager").GetComponent<RankCtrl>().Grid.transform;
            Assert.Equal(1, grid.childCount);
            // The best list has 39 more users and must page from 20 rows; one scroll to the end
            // must reach row 31.
            s.Run("send UIEvent CallBestRank", "wait 1");
            Assert.Equal(20, grid.childCount);
            s.Run("scroll ScrollBar 1");
            Assert.Equal("31", Part(grid.GetChild(grid.childCount - 1), "Number_Label").GetComponent<UILabel>().text);
        }
    }
}
