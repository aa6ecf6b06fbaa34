using System;
using System.IO;
using System.Linq;
using Pics.Controllers;
using Pics.Controllers.Dialog;
using Pics.Controllers.Dialog.BuyMoney;
using Pics.Controllers.Dialog.Friends;
using Pics.Controllers.Dialog.ProgressLoadPack;
using Pics.Controllers.Game;
using Pics.Controllers.Main;
using Pics.Controllers.Progress;
using Pics.Host;
using Pics.Models;
using Pics.Utils.Share;
using UnityEngine;
using Xunit;
using static Pics.Tests.Game;
using Screens = Pics.Controllers.Screens.ScreensControllers.Screens;

namespace Pics.Tests;

/// <summary>The game's scenarios from start to end, through the host's scenes on the stand-ins.</summary>
public class ScenarioTests : GameTest
{
    private const string Ann = """{"facebook": {"id": "fb1", "name": "Ann", "friends": [{"id": "fb2", "name": "Bob", "photo": "http://pics.test/icons/none.png", "app": true}, {"id": "fb3", "name": "Cid"}]}}""";

    /// <summary>Ann signed in to the sign-in stand-in, and the server's store holding these profiles.</summary>
    private static void SignedIn(string store) => StartPlain(before: () =>
    {
        File.WriteAllText(Data("server.json"), store);
        Social(Ann);
        PlayerPrefs.SetString("sdk_facebook", "fb1");
    });

    [Fact]
    public void StartAndFirstStartInstall()
    {
        Start();
        foreach (var path in new[] {"config.json", "configTutorial.json", "animals/levels.json", "food/levels.json", "tutorialPack/levels.json"})
            Assert.True(File.Exists(Data(path)), path);
        Assert.NotEmpty(Directory.GetFiles(Data("LocalCache")));
        Assert.True(Prefs.GetPurchasedPack("animals") && Prefs.GetPurchasedPack("food") && !Prefs.GetPurchasedPack("home"));
        Assert.True(Math.Abs((Prefs.NextDateTimeStartPromo - DateTime.Now.AddHours(6)).TotalMinutes) < 1);
        Assert.False(Prefs.BonusActivity());
        Assert.Equal(1, Prefs.CountStartGame);
        Assert.NotNull(Find<MainController>());

        // A later start counts itself and restores a missing config; the load text and percent show.
        File.Delete(Data("config.json"));
        Scenes.Loading();
        Engine.Step();
        var load = Find<LoadSceneController>();
        Assert.Equal("Loading...", load.TextLoad.text);
        Assert.Matches("^1[0-9]+ ?%$", load.Progress.text);
        Assert.True(Engine.RunUntil(() => Find<LoadSceneController>() == null && Find<MainController>() != null, 10));
        Assert.Equal(2, Prefs.CountStartGame);
        Assert.True(File.Exists(Data("config.json")));
    }

    [Fact]
    public void TutorialPack()
    {
        Start();
        Assert.Equal(Screens.Game, Current);
        Assert.Equal("APPLE", Word());
        Assert.Contains("How to play", Top<UniversalDialog>().TitleText.text);
        // "Got it", then pointers show where to tap the picture.
        Do("press UniversalDialog.OnClickButtonOne");
        Assert.NotNull(Find<TutorialController>());
        Do("tap 0 0", "tap 0 0", "tap 0 0");
        Assert.False(Prefs.TutorialGameDialogActivity);
        var info = GameController.Instance.InfoPlushka.Text;
        for (var level = 0; level < 4; level++)
        {
            Type(Word());
            Do("wait 2", "press GameController.ContinueOnClick", "wait 2");
            if (level == 0) Assert.Equal("Tap the picture to open more of it", info.text);
        }
        // Level 4 points at the hint button; Back leaves the tutorial for good.
        Assert.Equal("Stuck? Tap the hint button to open a letter", info.text);
        Assert.NotNull(Find<TutorialController>());
        Do("back", "wait 2");
        Assert.Equal(Screens.Main, Current);
        Assert.False(Prefs.TutorialPackActivity);
    }

    [Fact]
    public void PackList()
    {
        StartPlain();
        // Not bought packs in the grid, types sale then new first; bought ones in the row.
        var grid = Packs();
        Assert.Equal(new[] {"transport", "home"}, grid.Take(2));
        Assert.Equal(new[] {"body", "nature"}, grid.Skip(2).OrderBy(id => id));
        Assert.Equal(new[] {"animals", "food"}, Packs(true).OrderBy(id => id));
        Assert.Equal("200", Find<MoneyAmountText>().Text.text);
        var transport = Pack("transport").PackView;
        Assert.Equal("60 120", transport.PriceText.text + " " + transport.OldPriceText.text);
        Assert.Matches("^0\\D+4$", Pack("animals").PackView.ProgressText.text);
        // A hidden pack is shown nowhere.
        UnitySingleton<PackagesController>.Instance.Hidden(Pack("home"));
        Engine.Run(1);
        Assert.DoesNotContain("home", Packs().Concat(Packs(true)));
    }

    [Fact]
    public void BuyAPack()
    {
        StartPlain();
        Pack("transport").PackView.OnClick();
        Engine.Run(1);
        var dialog = Top<PurchasedDialogController>();
        Assert.Equal("Transport: Cars, ships and planes", dialog.TitleText.text + ": " + dialog.BodyText.text);
        Assert.Contains("60", dialog.PriceText.text);
        Assert.True(dialog.PromoImage.ActiveImage);
        Do("press PurchasedDialogController.BuyPack", "wait 1");
        Assert.NotNull(Top<ProgressLoadPackController>());
        Do("wait 5");
        Assert.True(Pack("transport").Purchased);
        Assert.Equal(140, Prefs.MoneyAmount);
        Assert.True(File.Exists(Data("transport/levels.json")));
        Assert.True(MainController.Instance.ProgressController.Activity);
        Assert.Contains("[ads] non-skippable video shown", Log);

        // Too few coins: the coin shop, then the pack dialog again.
        Do("back", "wait 1");
        Pack("home").PackView.OnClick();
        Do("wait 1", "press PurchasedDialogController.BuyPack", "wait 1");
        Assert.NotNull(Top<BuyMoneyController>());
        Do("back", "wait 1");
        Assert.NotNull(Top<PurchasedDialogController>());

        // A bought pack without its content (here a bundled one) downloads again without paying.
        Do("back", "wait 1");
        Directory.Delete(Data("food"), true);
        Pack("food").NotLoad = true;
        Pack("food").PackView.OnClick();
        Do("wait 5");
        Assert.True(File.Exists(Data("food/levels.json")));
        Assert.False(Pack("food").NotLoad);
        Assert.Equal(140, Prefs.MoneyAmount);
    }

    [Fact]
    public void PackProgress()
    {
        StartPlain(before: () => Prefs.SetCurrentLevelPack("animals", 2, "en", false));
        var progress = MainController.Instance.ProgressController;
        Pack("animals").PackView.OnClick();
        Engine.Run(2);
        Assert.True(progress.Activity);
        Assert.Matches("^2\\D+4$", progress.LevelText.text);
        // A second click on the same pack closes it; Back closes it too.
        Pack("animals").PackView.OnClick();
        Engine.Run(2);
        Assert.False(progress.Activity);
        Pack("animals").PackView.OnClick();
        Do("wait 2", "back", "wait 2");
        Assert.False(progress.Activity);
        // Play starts the game at the pack's level.
        Play("animals");
        Assert.Equal(Screens.Game, Current);
        Assert.Equal("BIRD", Word());
    }

    [Fact]
    public void PlayALevel()
    {
        StartPlain();
        Play("animals");
        var game = GameController.Instance;
        Do("tap 10 10", "tap 20 20");
        Assert.Equal(2, Find<HiddenPictureController>().CircleMasksCount);
        Type(Word());
        Do("wait 3");
        Assert.Equal(1, Prefs.GetCurrentLevelPack("animals"));
        Assert.Equal(200 + 2 * 2, Prefs.MoneyAmount);
        Assert.True(game.ContinueButtonRectTransform.gameObject.activeInHierarchy);
        Assert.Contains("\"en/animals\": 1", File.ReadAllText(Data("server.json")));
        Do("press GameController.ContinueOnClick", "wait 2");
        Assert.Equal("HORSE", Word());

        // Back keeps the opened circles, the bought tap, the hint letters and the play time, on a
        // system whose decimal separator is a comma too.
        System.Globalization.CultureInfo.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
        Do("tap 10 10", "tap 20 20", "tap 30 30", "tap 40 40", "wait 3");
        game.UseAHint(true);
        var circles = Find<HiddenPictureController>().CirclesAndCurrentCountToString();
        Do("wait 2", "back", "wait 2");
        Assert.Equal(Screens.Main, Current);
        Assert.True(Prefs.GetSecondGame("animals") >= 5);
        Assert.Matches("^1\\D+4$", Pack("animals").PackView.ProgressText.text);
        Play("animals");
        Assert.Equal(circles, Find<HiddenPictureController>().CirclesAndCurrentCountToString());
        Assert.Equal(0, Find<HiddenPictureController>().MoreSteps());
        Assert.True(Slots()[0].ActivityBlock && Slots()[0].GetChar() == 'H');

        // After the last level the game returns to the pack list.
        Type("ORSE");
        for (var level = 2; level <= 4; level++)
        {
            Do("wait 3", "press GameController.ContinueOnClick", "wait 3");
            if (level < 4) Type(Word());
        }
        Assert.NotEqual(Screens.Game, Current);
    }

    [Fact]
    public void HintsAndSkip()
    {
        StartPlain();
        Play("animals");
        var game = GameController.Instance;
        // The hint dialog on the timer, then after CountFalseAnswerToHint wrong words.
        Do("wait 61");
        Assert.NotNull(Top<HintDialogController>());
        Do("press HintDialogController.Close", "wait 1");
        for (var miss = 0; miss < 3; miss++)
        {
            Assert.Null(Top<HintDialogController>());
            Type("GOD");
            for (var i = 0; i < 3; i++) game.BackLitter();
            Engine.Run(1);
        }
        // Its coins option buys a letter; the video hint gives one through the ad stand-in.
        Do("press HintDialogController.CoinsOnClick", "wait 1");
        game.UseAHint(false);
        Engine.Run(1);
        Assert.Contains("[ads] rewarded video finished", Log);
        Assert.Equal("DO", new string(Slots().Take(2).Select(s => s.GetChar()).ToArray()));
        Assert.Equal(150, Prefs.MoneyAmount);
        // Too few coins: the coin shop.
        Prefs.MoneyAmount = 10;
        game.UseAHint(true);
        Engine.Run(1);
        Assert.NotNull(Top<BuyMoneyController>());
        Do("back", "wait 1");
        // The skip: unpaid leaves the level, a purchase made paid by the test solves it.
        game.SkipOnClick();
        Engine.Run(1);
        var skip = Top<BuySkipController>().IapButton;
        skip.Buy();
        Engine.Run(1);
        Assert.Contains("[billing] purchase of skip: unpaid", Log);
        Assert.True(game.ActivityGame);
        PayNext();
        skip.Buy();
        Engine.Run(3);
        Assert.Equal(1, Prefs.GetCurrentLevelPack("animals"));
    }

    [Fact]
    public void CoinShop()
    {
        StartPlain();
        Do("press Header.MoneyOnClick");
        var shop = Top<BuyMoneyController>();
        // A store row's purchase-complete listener is the store's to call: pressed, it gives nothing.
        Do("press ButtonController.OnPurchaseComplete 1");
        Assert.Equal(200, Prefs.MoneyAmount);
        // Video coins, then the cooldown timer turns the video button off.
        Do("press ButtonController.OnPurchaseComplete", "wait 1", "back", "wait 1", "press ButtonController.OnPurchaseComplete");
        Assert.Equal(225, Prefs.MoneyAmount);
        Assert.False(shop.Buttons[0].Button.enabled);
        Assert.StartsWith("00:04:5", shop.Buttons[0].Remark.text);
        // The store answers unpaid; a purchase the test makes paid gives the button's coins.
        shop.IapButtons[0].Buy();
        Engine.Run(1);
        Assert.Contains("[billing] purchase of coins_1: unpaid", Log);
        PayNext();
        shop.IapButtons[1].Buy();
        Engine.Run(1);
        Assert.Equal(225 + 600, Prefs.MoneyAmount);
        // The first purchase turns the ads off and shows the benefit remarks.
        Assert.False(Prefs.ActivityAppodeal);
        Assert.Contains("50", shop.Buttons[3].Remark.text);
    }

    [Fact]
    public void PromoAndDailyBonus()
    {
        StartPlain();
        Prefs.NextDateTimeStartPromo = DateTime.Now.AddSeconds(-1);
        Prefs.SetNextDateBonus(DateTime.Now.AddSeconds(-1));
        Restart();
        var promo = Top<PromoDialog>();
        var time = promo.TimeText.text;
        Assert.StartsWith("23:59:", time);
        Do("wait 2");
        Assert.NotEqual(time, promo.TimeText.text);
        Do("back", "wait 1");
        Assert.Contains("50", Top<MoneyDialogController>().BodyText.text);
        Do("back", "wait 1");
        Assert.Equal(250, Prefs.MoneyAmount);
        // Closed with Back, the promo no longer hears its countdown: at zero the shop stays, and Back closes it.
        UnitySingleton<PromoController>.Instance.SetTime(DateTime.Now.AddSeconds(1));
        Do("press Header.MoneyOnClick", "wait 2", "back", "wait 1");
        Assert.Null(Find<BuyMoneyController>());
    }

    [Fact]
    public void SettingsAndLanguage()
    {
        StartPlain(before: () => Social(Ann));
        Do("press Header.SettingButton");
        var settings = Top<SettingDialogController>();
        Assert.Equal("v. 1.0", settings.Version.text);
        Do("press SettingDialogController.Sound False", "press SettingDialogController.OnAchivClick",
            "press SettingDialogController.OnLeardClick", "press SettingDialogController.InstagramOnClick",
            "press SettingDialogController.SocialInOutOnClick", "wait 1");
        Assert.False(Prefs.SoundActivity);
        foreach (var line in new[] {"[social] achievements", "[gpg] leaderboard", "[url] http://instagram.pics.test/pics", "[facebook] login fb1"})
            Assert.Contains(line, Log);
        Assert.Equal("LOG OUT", settings.TextButton.text);
        // The language dialog changes the language; texts, titles and words follow.
        Do("press SettingDialogController.ShowLanguageDialog", "wait 1", "press LanguageSettingDialogController.SetUpLanguage de", "wait 1");
        Assert.Equal("de", Prefs.CurrentLanguage);
        Assert.Equal("Tiere", Pack("animals").PackView.TitleText.text);
        Assert.Equal("Zuhause", Pack("home").PackView.TitleText.text);
        Assert.Contains("Neue Pakete", Screen());
        Do("back", "wait 1");
        Play("animals");
        Assert.Equal("HUND", Word());
    }

    [Fact]
    public void BackKeyAndExit()
    {
        StartPlain();
        Pack("animals").PackView.OnClick();
        Do("wait 2", "back", "wait 2");
        Assert.False(MainController.Instance.ProgressController.Activity);
        Play("animals");
        Do("press Header.MoneyOnClick", "back", "wait 1");
        Assert.Null(Top<Dialog>());
        Assert.Equal(Screens.Game, Current);
        Do("back", "wait 2");
        Assert.Equal(Screens.Main, Current);
        Do("back", "wait 1");
        Assert.Contains("Do you want to leave the game?", Top<UniversalDialog>().BodyText.text);
        Do("back", "wait 1", "back", "wait 1", "press UniversalDialog.OnClickButtonOne", "wait 1");
        Assert.True(Application.QuitRequested);
        Assert.Contains("[app] quit", Log);
    }

    [Fact]
    public void ProgressKeptWithServerAndCloud()
    {
        SignedIn("""{"Profiles": {"s1": {"State": "m;777;ad;1;pck;animals$en-0,food$en-0,home$en-2;v;2"}}, "Links": {"fb:fb1": "s1"}}""");
        Do("wait 2");
        // The linked profile's newer saved state replaces the local one.
        Assert.Equal("s1", Prefs.SessionCode);
        Assert.Equal(777, Prefs.MoneyAmount);
        Assert.True(Pack("home").Purchased && Pack("home").NotLoad);
        Assert.Equal(2, Prefs.GetCurrentLevelPack("home"));
        // A level shows how many got this far; a win sends the score and the state, and saves the game.
        Play("animals");
        Assert.Contains("players got this far", Screen());
        Type(Word());
        Do("wait 3");
        var store = File.ReadAllText(Data("server.json"));
        Assert.Contains("\"en/animals\": 1", store);
        Assert.Contains("animals$ru-0#en-1", store);
        Assert.Equal(new GameState().Version, new GameState(File.ReadAllBytes(Data("savedgames/progress.bin"))).Version);
    }

    [Fact]
    public void ConfigRefresh()
    {
        StartPlain();
        // The server's newer config adds body, updates home and shows nature again.
        Assert.Equal(new[] {"body", "home", "nature", "transport"}, Packs().OrderBy(id => id));
        Assert.Equal("More things in the house", Pack("home").Description);
        Assert.Contains("\"version\": \"2\"", File.ReadAllText(Data("config.json")));
        Restart();
        Assert.Equal("2", Config.Instance.Version);
        Assert.Contains("body", Packs());
    }

    [Fact]
    public void CrossPromotion()
    {
        StartPlain();
        var cross = MainController.Instance.CrossPromo;
        Assert.False(cross.gameObject.activeSelf);
        // Back from a pack's progress asks the server for the cross promo.
        Pack("animals").PackView.OnClick();
        Do("wait 2", "back", "wait 2");
        Assert.Equal("Try our word game!", cross.HeaderText.text);
        Assert.NotNull(cross.Image.sprite);
        Do("press CrossPromo.OnClickCross");
        Assert.Contains("[url] http://store.pics.test/words", Log);
        // Cached for the next start.
        Restart();
        Assert.Equal("Try our word game!", MainController.Instance.CrossPromo.HeaderText.text);
    }

    [Fact]
    public void Friends()
    {
        SignedIn("""{"Profiles": {"s2": {"Scores": {"en/animals": 3}}}, "Links": {"fb:fb2": "s2"}}""");
        Do("wait 1");
        // Friends who play, with their places on the progress screen.
        Assert.Equal(new[] {"fb2"}, Prefs.FriendsId);
        Pack("animals").PackView.OnClick();
        Do("wait 2");
        Assert.Contains("Bob", UnityEngine.Object.FindObjectsOfType<PeopleController>().Select(p => p.NameText.text));
        // Bob's photo fails to download, so nothing is kept for him.
        Assert.DoesNotContain("fb2", Prefs.CacheImageNameFile);
        Do("back", "wait 2");
        // Asking friends lists the others; an invite pays the hint price once.
        ShareManager.Instance.AskFriends();
        Do("wait 1");
        Assert.NotNull(Top<FriendsDialogController>());
        Assert.Equal("Cid", Find<FriendController>().Names.text);
        Do("press FriendController.Add", "back", "wait 1");
        Assert.Contains("fb3", Log.Split('\n').Last(l => l.StartsWith("[facebook]")));
        Do("back", "wait 1");
        Assert.Equal(250, Prefs.MoneyAmount);
    }

    [Fact]
    public void RateDialog()
    {
        StartPlain(before: () => Prefs.SetCurrentLevelPack("food", 10, "en", false));
        Play("animals");
        void Win() => Do("wait 3", "press GameController.ContinueOnClick", "wait 2");
        // Offline: no rate dialog.
        var hosts = Environment.GetEnvironmentVariable("PICS_HOSTS");
        Environment.SetEnvironmentVariable("PICS_HOSTS", hosts.Split(',')[0]);
        Type(Word());
        Win();
        Assert.Null(Top<BeggarDialogController>());
        // Online after enough levels: "later" puts it off for days.
        Environment.SetEnvironmentVariable("PICS_HOSTS", hosts);
        Type(Word());
        Win();
        Assert.False(GameController.Instance.ActivityGame);
        Do("press BeggarDialogController.OnClickButtonOne", "wait 1");
        Assert.True(Prefs.DateStartBeggar > DateTime.Now.AddDays(2));
        Assert.True(GameController.Instance.ActivityGame);
        // "Rate" opens the store and turns the dialog off for good.
        Prefs.DateStartBeggar = DateTime.Now.AddDays(-1);
        Type(Word());
        Win();
        Do("press BeggarDialogController.OnClickButtonTwo", "wait 1");
        Assert.Contains("[url] http://store.pics.test/app", Log);
        Assert.False(Prefs.BeggarActivityDialog);
    }

    [Fact]
    public void RemindersAchievementsPlayTime()
    {
        StartPlain("Russian", () => Prefs.CountTimeActivityGame = 240);
        foreach (var id in new[] {0, 2, 3})
            Assert.Matches($@"\[notification\] {id} in [0-9]+ s: .+ / \p{{IsCyrillic}}", Log);
        Assert.Contains("[notification] 3 in 2592000 s", Log);
        // Play time: the first threshold reports its achievement, and a pause keeps the time.
        Do("wait 61");
        Assert.Contains("[achievement] ACHIEVEMENT_ID_1 100", Log);
        Engine.SendApplicationPause(true);
        Assert.Equal(300, Prefs.CountTimeActivityGame);
        // A win reports the leaderboard score.
        Play("animals");
        Type("СОБАКА");
        Do("wait 3");
        Assert.Contains("[score] LEADERBOARD_ID_PLACEHOLDER 1", Log);
    }

    [Fact]
    public void PictureCache()
    {
        StartPlain();
        // Server icons are downloaded into LocalCache with their dates; local icons come from Resources.
        Assert.True(File.Exists(Data("LocalCache/iconshome.png")));
        Assert.Contains("iconshome.png", Prefs.CacheImageNameFile);
        Assert.True(Prefs.ReadDateCreateSprite("iconshome.png") > DateTime.Now.AddMinutes(-5));
        Assert.True(Pack("animals").PackView.Icon.ActiveImage && Pack("home").PackView.Icon.ActiveImage);
        // Once cached, an image comes at once, without a download.
        var answers = "";
        ImageCacheController.Instance.LoadSpriteCache("http://pics.test/icons/home.png", (sprite, notLoad) => answers += notLoad);
        Assert.Equal("False", answers);

        // Past MaxCountImage the oldest images are evicted on the next start.
        var names = Prefs.CacheImageNameFile;
        for (var i = names.Count; i <= 11; i++)
        {
            File.Copy(Data("LocalCache/iconshome.png"), Data("LocalCache/old" + i + ".png"));
            names.Add("old" + i + ".png");
            PlayerPrefs.SetString("old" + i + ".png", new DateTime(2018, 1, 1).AddDays(i).ToString(System.Globalization.CultureInfo.InvariantCulture));
        }
        Prefs.CacheImageNameFile = names;
        var oldest = names.Where(n => n.StartsWith("old")).Take(names.Count - 10).ToArray();
        Restart();
        Assert.Equal(10, Prefs.CacheImageNameFile.Count);
        Assert.All(oldest, name => Assert.False(File.Exists(Data("LocalCache/" + name))));
        Assert.True(File.Exists(Data("LocalCache/iconshome.png")));
    }

    [Fact]
    public void Ads()
    {
        StartPlain(before: () => Prefs.AppodealInterstitialCurrent = 4);
        Pics.Controllers.Setting.Setting.Instance.ProbabilityShowInterstitial = 1.1f;
        int Count(string line) => Log.Split(line).Length;
        Play("animals");
        Assert.Equal(2, Count("[ads] banner shown"));
        // After a win, past the start level and out of the cooldown: an interstitial; within the cooldown none.
        Type(Word());
        Do("wait 2", "press GameController.ContinueOnClick", "wait 2");
        Type(Word());
        Do("wait 2");
        Assert.Equal(2, Count("[ads] interstitial shown"));
        Do("back", "wait 2");
        Assert.Contains("[ads] banner hidden", Log);
        // Ads off: no banner.
        Prefs.ActivityAppodeal = false;
        Play("animals");
        Assert.Equal(2, Count("[ads] banner shown"));
    }
}
