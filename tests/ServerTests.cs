using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Pics.Controllers.Setting;
using Pics.Host;
using Pics.Models;
using Pics.Models.Server;
using Pics.Stubs;
using UnityEngine;
using Xunit;
using static Pics.Tests.Game;
using static Pics.Models.Social.SocialPlatform;

namespace Pics.Tests;

/// <summary>The request classes against the game-server stand-in, loaded with a canned store.</summary>
public class ServerTests : GameTest
{
    private static void Serve(bool online = true)
    {
        Fresh();
        File.WriteAllText(Data("store.json"), """
            {"Profiles": {"s1": {"State": "m;300;ad;0;pck;home$en-2;v;2", "Scores": {"en/home": 3, "en/animals": 5}},
              "s2": {"Scores": {"en/home": 1}}, "s3": {"Scores": {"en/food": 9}}},
             "Links": {"vk:u1": "s1", "vk:u2": "s2", "vk:u3": "s3"}}
            """);
        Program.Server = GameServer.Start(Data("store.json"));
        Environment.SetEnvironmentVariable("PICS_HOSTS", online ? "pics.test=127.0.0.1:" + Program.Server.Port : "");
    }

    /// <summary>Sends a request and runs frames until it answers: what it gave on success, or "failed".</summary>
    private static object Send(Func<Action<object>, Action, BaseRequest> request)
    {
        object answer = null;
        var done = false;
        ServerRequestManager.Instance.SendRequest(request(a => (answer, done) = (a, true), () => (answer, done) = ("failed", true)));
        Assert.True(Engine.RunUntil(() => done, 10));
        return answer;
    }

    [Fact]
    public void SessionsLinksAndStatesWithTheirErrorCodes()
    {
        Serve();
        // A session request without a session creates a profile first.
        Assert.Equal(0, ((GameState) Send((ok, no) => new DataRequest(ok, no))).Version);
        Assert.True(Prefs.IsAuthorized);
        var created = Prefs.SessionCode;
        // Error 7: the account is linked to no profile, a success without a session.
        Assert.Null(Send((ok, no) => new AuthRequest(Vk, "nobody", ok, no)));
        Assert.Equal(created, Prefs.SessionCode);
        // A linked account gives its profile's session, kept for the next requests.
        Assert.Equal("s1", Send((ok, no) => new AuthRequest(Vk, "u1", ok, no)));
        Assert.Equal("s1", Prefs.SessionCode);
        Assert.Equal(2, ((GameState) Send((ok, no) => new DataRequest(ok, no))).Version);
        // Error 2 (unknown session) fails a link and a data request.
        Prefs.SessionCode = "gone";
        Assert.Equal("failed", Send((ok, no) => new LinkRequest(Vk, "u9", () => ok("linked"), no)));
        Assert.Equal("failed", Send((ok, no) => new DataRequest(ok, no)));
        // A link made with a valid session lets that account log in to it.
        Prefs.SessionCode = created;
        Assert.Equal("linked", Send((ok, no) => new LinkRequest(Vk, "u9", () => ok("linked"), no)));
        Assert.Equal(created, Send((ok, no) => new AuthRequest(Vk, "u9", ok, no)));
    }

    [Fact]
    public void FriendsScoresAndCounts()
    {
        Serve();
        // Players at or past a level of a pack, and over the language: no session needed.
        Assert.Equal(1, Send((ok, no) => new ScoreCountPackRequest("home", 2, c => ok(c), no)));
        Assert.Equal(2, Send((ok, no) => new ScoreCountRequest(6, c => ok(c), no)));
        Assert.False(Prefs.IsAuthorized);
        // Friends with the pack, at most ProgressArcMaxFriendsCount; unlinked ids and other packs are skipped.
        List<PlayerInfo> Players(params string[] ids) => (List<PlayerInfo>) Send((ok, no) => new ScoreListRequest(Vk, ids.ToList(), ok, no, "home"));
        var players = Players("u1", "u2", "u3", "u4");
        Assert.Equal(new[] {"u1:3", "u2:1"}, players.Select(p => p.Id + ":" + p.CurrentLevel));
        Assert.All(players, p => Assert.False(p.IsBot));
        Setting.Instance.ProgressArcMaxFriendsCount = 1;
        Assert.Single(Players("u1", "u2"));
    }

    [Fact]
    public void OfflineFailsAndCancelsWaitingSessionRequests()
    {
        Serve(online: false);
        var failures = new List<string>();
        // The profile cannot be created, so the session requests waiting for it are cancelled.
        ServerRequestManager.Instance.SendRequest(new DataRequest(s => failures.Add("data ok"), () => failures.Add("data")));
        ServerRequestManager.Instance.SendRequest(new LinkRequest(Vk, "u1", () => failures.Add("link ok"), () => failures.Add("link")));
        ServerRequestManager.Instance.SendRequest(new ScoreCountRequest(1, c => failures.Add("count ok"), () => failures.Add("count")));
        Engine.Run(1);
        Assert.Equal(new[] {"count", "data", "link"}, failures.OrderBy(f => f));
        Assert.False(Prefs.IsAuthorized);
    }

    [Theory]
    [InlineData(2, 200)]
    [InlineData(9, 999)]
    public void CloudSaveAppliesOnlyWhenNewer(int version, int money)
    {
        StartPlain(before: () => Prefs.SetCurrentLevelPack("animals", 3, "en", false));
        Directory.CreateDirectory(Data("savedgames"));
        File.WriteAllText(Data("savedgames/progress.bin"), "m;" + money + ";ad;1;pck;animals$en-3,home$en-0;v;" + version);
        Restart();
        Assert.Equal(money, Prefs.MoneyAmount);
        Assert.Equal(version > 3, Pack("home").Purchased);
    }
}
