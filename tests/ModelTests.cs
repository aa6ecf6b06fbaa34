using System.Collections.Generic;
using System.IO;
using System.Linq;
using Pics.Controllers.Main;
using Pics.Controllers.Progress;
using Pics.Models;
using UnityEngine;
using Xunit;
using static Pics.Tests.Game;

namespace Pics.Tests;

/// <summary>The saved state, the config merge and the pack order.</summary>
public class ModelTests : GameTest
{
    [Fact]
    public void GameStateRoundTripAndUnparseableInput()
    {
        StartPlain();
        Prefs.MoneyAmount = 321;
        Prefs.SetCurrentLevelPack("animals", 2, "en", false);
        Prefs.SetCurrentLevelPack("food", -1, "ru", false);
        Prefs.SetCurrentLevelPack("food", 1, "it", false);
        // A finished pack (-1) counts as MaxCountLevel in the version.
        Assert.Equal(3 + ProgressController.MaxCountLevel, new GameState(new GameState().GetParametersString()).Version);
        Prefs.SetCurrentLevelPack("food", 3, "ru", false);
        var text = new GameState().GetParametersString();

        // Applied to a cleared player, the text brings back the coins, the packs and their levels.
        Prefs.MoneyAmount = 0;
        Prefs.SetPurchasedPack("food", false);
        Prefs.SetCurrentLevelPack("animals", 0, "en", false);
        new GameState(text).SaveState();
        Assert.Equal(321, Prefs.MoneyAmount);
        Assert.True(Prefs.GetPurchasedPack("food"));
        Assert.Equal(2, Prefs.GetCurrentLevelPack("animals", "en"));
        Assert.Equal(3, Prefs.GetCurrentLevelPack("food", "ru"));
        Assert.Equal(text, new GameState(System.Text.Encoding.Default.GetBytes(text)).GetParametersString());

        // Odd pairs are ignored, a missing or bad version marks the state unparseable: nothing applied.
        Assert.Equal(0, new GameState("m;5;v").Version);
        foreach (var bad in new[] {"m;5;v;x", "m;5;ad;0"})
        {
            var state = new GameState(bad);
            Assert.Equal(-1, state.Version);
            Assert.Equal("", state.GetParametersString());
            state.SaveState();
        }
        Assert.Equal(321, Prefs.MoneyAmount);
        // A player without bought packs sends an empty pack string; its coins still come back.
        new GameState("m;5;ad;0;pck;;v;0").SaveState();
        Assert.Equal(5, Prefs.MoneyAmount);
    }

    private static string Pack(string id, int version, string type, bool hidden, string title) => $$"""
        {"id": "{{id}}", "version": {{version}}, "url_zip": "http://pics.test/packs/{{id}}.zip", "url_icon": "animals", "url_promo": "animals",
         "price": 10, "type": "{{type}}", "owned": false, "hidden": {{(hidden ? "true" : "false")}}, "title": {"en": "{{title}}"}, "description": {"en": ""} }
        """;

    private static string ConfigText(string version, params string[] packs) =>
        $$"""{"version": "{{version}}", "packs": [{{string.Join(",", packs)}}]}""";

    [Fact]
    public void ConfigUpdateMergesAddsAndHides()
    {
        StartPlain();
        var config = Config.Instance;
        var file = Data("config.json");
        var text = ConfigText("7", Pack("animals", 2, "standard", false, "Beasts"), Pack("home", 1, "new", false, "Old home"),
            Pack("transport", 2, "sale", true, "Transport"), Pack("extra", 1, "standard", false, "Extra"));
        config.UpdateConfig(new Config(text));
        Engine.Run(1);

        var grid = Packs();
        Assert.Contains("extra", grid);
        Assert.DoesNotContain("transport", grid);
        // A newer pack version replaces the pack and keeps it bought, to be downloaded again.
        var animals = config.Packs.Find(p => p.Id == "animals");
        Assert.Equal("Beasts", animals.Title);
        Assert.True(animals.Purchased && animals.NotLoad);
        // The same or a lower pack version changes nothing.
        Assert.NotEqual("Old home", config.Packs.Find(p => p.Id == "home").Title);
        Assert.Equal(text, File.ReadAllText(file));

        // The same config version, or an unparseable config, is ignored and not saved.
        config.UpdateConfig(new Config(ConfigText(config.Version, Pack("more", 1, "new", false, "More"))));
        config.UpdateConfig(new Config("not json"));
        Assert.DoesNotContain(config.Packs, p => p.Id == "more");
        Assert.Equal(text, File.ReadAllText(file));

        // Hidden above and shown again here in the same refresh, while the pack version rises too.
        config.UpdateConfig(new Config(ConfigText("8", Pack("transport", 3, "sale", false, "Transport"))));
        Engine.Run(1);
        Assert.Contains("transport", Packs());
    }

    [Fact]
    public void SortPackagesPutsTypesFirstInTheirOrder()
    {
        Fresh();
        List<Pack> Make(params string[] types) => types.Select((t, i) =>
            new Pack(t + i, 1, "", "", "", 0, 0, t, null, null, false, false)).ToList();
        string Types(List<Pack> list) => string.Join(",", list.Select(p => p.Type));

        var packs = Make("standard", "new", "sale", "standard", "new", "other");
        SortPackages.SortPacks(packs, new[] {"sale", "new"});
        Assert.Equal("sale,new,new", Types(packs.Take(3).ToList()));
        Assert.Equal(new[] {"new1", "new4"}, packs.Skip(1).Take(2).Select(p => p.Id));
        Assert.Equal(new[] {"other5", "standard0", "standard3"}, packs.Skip(3).Select(p => p.Id).OrderBy(id => id));

        // Every pack matched: the list keeps all of them, in the types' order.
        packs = Make("new", "sale", "new");
        SortPackages.SortPacks(packs, new[] {"sale", "new"});
        Assert.Equal("sale,new,new", Types(packs));

        // No types: the same packs, shuffled.
        packs = Make("a", "b", "c");
        SortPackages.SortPacks(packs, new string[0]);
        Assert.Equal(new[] {"a0", "b1", "c2"}, packs.Select(p => p.Id).OrderBy(id => id));
    }
}
