using System.Linq;
using Pics.Controllers;
using Pics.Controllers.Character;
using Pics.Controllers.Dialog;
using Pics.Controllers.Dialog.BuyMoney;
using Pics.Controllers.Game;
using Pics.Controllers.Main;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using static Pics.Tests.Game;
using State = Pics.Controllers.Character.CharacterJacketController.StateCharacter;

namespace Pics.Tests;

/// <summary>The rules of a level: paid taps on the picture and the answer check.</summary>
public class GameTests : GameTest
{
    [Fact]
    public void TapsAreFreeThenPaidThenLimited()
    {
        StartPlain(before: () => Prefs.MoneyAmount = 15);
        Play("animals");
        var picture = Find<HiddenPictureController>();
        Do("tap 10 10", "tap 20 20", "tap 30 30");
        Assert.Equal(3, picture.CircleMasksCount);
        Assert.Equal(15, Prefs.MoneyAmount);
        // Past CountCardOnClick a tap costs BuyOnClickMoney.
        Do("tap 40 40", "wait 2");
        Assert.Equal(4, picture.CircleMasksCount);
        Assert.Equal(5, Prefs.MoneyAmount);
        // Too few coins: the coin shop opens and no circle opens.
        Do("tap 50 50");
        Assert.NotNull(Top<BuyMoneyController>());
        Assert.Equal(4, picture.CircleMasksCount);
        Do("back", "wait 1");
        Prefs.MoneyAmount = 100;
        Do("tap 50 50", "wait 2", "tap 60 60", "wait 2");
        Assert.Equal(6, picture.CircleMasksCount);
        Assert.Equal(80, Prefs.MoneyAmount);
        // Past MaxCountBuyOnClick paid taps: the error dialog, no coins taken.
        Do("tap 70 70", "wait 1");
        Assert.NotNull(Top<ErrorDialogController>());
        Assert.Equal(6, picture.CircleMasksCount);
        Assert.Equal(80, Prefs.MoneyAmount);
    }

    [Theory]
    [InlineData("English", "DOG")]
    [InlineData("Russian", "СОБАКА")]
    public void AnswerIsCheckedLetterByLetter(string language, string word)
    {
        StartPlain(language);
        Play("animals");
        Assert.Equal(word, Word());
        // The pool holds the word's letters and extra letters of the same alphabet.
        var alphabet = language == "Russian" ? "АБВГДЕЖЗИЙКЛМНОПРСТУФХЦЧШЩЪЫЬЭЮЯ" : "ABCDEFGHIJKLMNOPQRSTUVWXYZ";
        var pool = Object.FindObjectsOfType<CharacterJacketController>()
            .Where(t => t.CurrentStateCharacter == State.Chars).ToArray();
        Assert.All(pool, t => Assert.Contains(t.GetChar(), alphabet));
        Assert.True(pool.Length >= word.Length + 2);

        // A full wrong word turns red and does not win.
        var wrong = new string(word.Reverse().ToArray());
        Type(wrong);
        Assert.Equal(word.Length, Slots().Length);
        var red = ColorsPaletteController.Instance.GetColor(ColorsPaletteController.Colors.ItemColor5);
        Assert.All(Slots(), s => Assert.Equal(red, s.Jacket.GetComponent<Image>().color));
        Assert.True(GameController.Instance.ActivityGame);
        for (var i = 0; i < word.Length; i++) GameController.Instance.BackLitter();
        Engine.Run(1);
        Assert.All(Slots(), s => Assert.Equal(State.AnswerEmpty, s.CurrentStateCharacter));

        // The right word wins: StarToMoney coins for each tap left and one more, the next level saved.
        var money = Prefs.MoneyAmount;
        Do("tap 10 10");
        Type(word);
        Engine.Run(3);
        Assert.False(GameController.Instance.ActivityGame);
        Assert.Equal(1, Prefs.GetCurrentLevelPack("animals"));
        Assert.Equal(money + 3 * 2, Prefs.MoneyAmount);
    }
}
