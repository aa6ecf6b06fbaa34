using System;
using Pics.Controllers.Dialog;
using Pics.Controllers.Main;
using Xunit;
using static Pics.Tests.Game;

namespace Pics.Tests;

/// <summary>The promo window and the coin offer's position.</summary>
public class PromoTests : GameTest
{
    private static bool Near(DateTime a, DateTime b) => Math.Abs((a - b).TotalMinutes) < 1;

    [Fact]
    public void PromoWindowMovesTheOfferPosition()
    {
        StartPlain();
        var main = MainController.Instance;
        int Step(int position, bool bought)
        {
            Prefs.NextDateTimeStartPromo = DateTime.Now.AddSeconds(-1);
            Prefs.CurrentPositionBuy = position;
            Prefs.PromoBuyMoney = bought;
            main.ProcessingPromo();
            Assert.False(Prefs.PromoBuyMoney);
            return Prefs.CurrentPositionBuy;
        }
        // Up after a promo that sold coins, down after one that did not, within [0, 5].
        Assert.Equal(3, Step(2, true));
        Assert.Equal(1, Step(2, false));
        Assert.Equal(5, Step(5, true));
        Assert.Equal(0, Step(0, false));
        // The next window opens TimePromo + TimeNotPromo hours on; until then nothing moves.
        Assert.True(Near(DateTime.Now.AddHours(72), Prefs.NextDateTimeStartPromo));
        Assert.True(Near(DateTime.Now, Prefs.CurrentDateTimeStartPromo));
        Prefs.PromoBuyMoney = true;
        main.ProcessingPromo();
        Assert.Equal(0, Prefs.CurrentPositionBuy);
        // A running share window takes the place of the promo.
        Prefs.StartShareActivity = true;
        Prefs.StartShare = DateTime.Now.AddMinutes(-1);
        Prefs.NextDateTimeStartPromo = DateTime.Now.AddSeconds(-1);
        main.ProcessingPromo();
        Assert.Equal(0, Prefs.CurrentPositionBuy);
        Assert.True(Prefs.NextDateTimeStartPromo < DateTime.Now);
    }

    [Fact]
    public void PromoDialogOnlyInsideTheWindowThenTheBonus()
    {
        StartPlain();
        // Started TimePromo hours ago: the window has closed, the daily bonus comes instead.
        Prefs.CurrentDateTimeStartPromo = DateTime.Now.AddHours(-24);
        Prefs.SetNextDateBonus(DateTime.Now.AddSeconds(-1));
        MainController.Instance.ShowPromoDialog();
        Do("wait 1");
        Assert.NotNull(Top<MoneyDialogController>());
        var money = Prefs.MoneyAmount;
        Do("back", "wait 1");
        Assert.Equal(money + 50, Prefs.MoneyAmount);
        Assert.Null(Top<Dialog>());

        // Inside the window: the offer at the current position, then no bonus (already taken).
        Prefs.CurrentDateTimeStartPromo = DateTime.Now.AddHours(-23);
        Prefs.CurrentPositionBuy = 3;
        MainController.Instance.ShowPromoDialog();
        Do("wait 1");
        var promo = Top<PromoDialog>();
        Assert.True(promo.IapButtons[3].gameObject.activeSelf);
        Assert.Contains("2800", promo.BodyText.text);
        Do("press PromoDialog.Close", "wait 1");
        Assert.Null(Top<Dialog>());
        Assert.Equal(money + 50, Prefs.MoneyAmount);
    }
}
