using System;
using Pics.Controllers.Dialog;
using Pics.Controllers.Dialog.BuyMoney;
using Pics.Controllers.Dialog.ProgressLoadPack;
using Pics.Controllers.Game;
using Pics.Controllers.Main;
using Pics.Controllers.Screens;
using Pics.Host;
using UnityEngine;
using Xunit;
using static Pics.Tests.Game;

namespace Pics.Tests;

/// <summary>The branches around the scenarios: failed downloads, the shop's offers, the tutorial's start.</summary>
public class FlowTests : GameTest
{
    [Fact]
    public void FailedOrCancelledDownloadBuysNothing()
    {
        StartPlain();
        var transport = Pack("transport");
        // Cancelled: the progress dialog closed by Back stops the download.
        transport.PackView.OnClick();
        Do("wait 1", "press PurchasedDialogController.BuyPack");
        Assert.NotNull(Top<ProgressLoadPackController>());
        Do("back", "wait 4");
        Assert.Null(Top<Dialog>());
        Assert.False(transport.Purchased);
        // Failed: the error dialog; no coins taken.
        Program.Server.Stop();
        transport.PackView.OnClick();
        Do("wait 1", "press PurchasedDialogController.BuyPack", "wait 4");
        Assert.StartsWith("Could not download the pack", Top<ErrorDialogController>().BodyText.text);
        Assert.False(transport.Purchased);
        Assert.Equal(200, Prefs.MoneyAmount);
    }

    [Fact]
    public void ShopShowsThePromoSlotOrStartsTheSaleOnClose()
    {
        StartPlain();
        // Inside the promo window: the promo slot with its countdown and the next offer's coins.
        Prefs.CurrentDateTimeStartPromo = DateTime.Now.AddHours(-1);
        Prefs.CurrentPositionBuy = 1;
        Do("press Header.MoneyOnClick");
        var shop = Top<BuyMoneyController>();
        Assert.True(shop.Buttons[1].gameObject.activeSelf);
        Assert.StartsWith("22:59:", shop.Buttons[1].Remark.text);
        Assert.Equal(600, shop.Buttons[1].CountMoney);
        Do("wait 3", "back", "wait 1");
        Assert.False(Prefs.StartShareActivity);

        // Outside it: closed before ShowTimeShare nothing starts; closed after it the doubled sale starts.
        Prefs.CurrentDateTimeStartPromo = DateTime.Now.AddHours(-30);
        Do("press Header.MoneyOnClick", "back", "wait 1");
        Assert.False(Prefs.StartShareActivity);
        Do("press Header.MoneyOnClick", "wait 3", "back", "wait 1");
        Assert.True(Prefs.StartShareActivity);
        Do("press Header.MoneyOnClick");
        shop = Top<BuyMoneyController>();
        Assert.False(shop.Buttons[1].gameObject.activeSelf);
        Assert.True(shop.Buttons[7].gameObject.activeSelf);
        Assert.Equal(200, shop.Buttons[2].CountMoney);
        Assert.Contains("250", shop.Buttons[3].Promo.text);
    }

    [Fact]
    public void RussianSystemOffersARepostOnceADay()
    {
        StartPlain("Russian", () => Prefs.MoneyAmount = 10);
        Play("animals");
        GameController.Instance.UseAHint(true);
        Engine.Run(1);
        Assert.Equal("Бесплатная подсказка", Top<UniversalDialog>().TitleText.text);
        Assert.True((DateTime.Now - Prefs.DateTimeShowRepostDialog).TotalMinutes < 1);
        // Declined: the coin shop; the next time the same day the coin shop comes straight away.
        Do("back", "wait 1");
        Assert.NotNull(Top<BuyMoneyController>());
        Do("back", "wait 1");
        GameController.Instance.UseAHint(true);
        Engine.Run(1);
        Assert.NotNull(Top<BuyMoneyController>());
        Assert.Equal(10, Prefs.MoneyAmount);
    }

    [Theory]
    [InlineData("tutorialPack", 5)]
    [InlineData("animals", 1)]
    public void TutorialPackOnlyForANewPlayerBelowLevelFive(string pack, int level)
    {
        Start(before: () => Prefs.SetCurrentLevelPack(pack, level, "en", false));
        Assert.Equal(ScreensControllers.Screens.Main, ScreensControllers.Instance.Current);
        Assert.Equal(pack == "animals", !Prefs.TutorialPackActivity);
    }
}
