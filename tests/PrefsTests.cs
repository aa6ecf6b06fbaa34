using System;
using System.Globalization;
using Pics.Controllers.Main;
using Pics.Controllers.Setting;
using UnityEngine;
using Xunit;
using static Pics.Tests.Game;

namespace Pics.Tests;

/// <summary>SettingsPrefs: its date windows and its language rules.</summary>
public class PrefsTests : GameTest
{
    [Fact]
    public void DateRules()
    {
        Fresh();
        // The daily bonus is due once, then again only BonusDay days later.
        Assert.True(Prefs.BonusActivity());
        Assert.False(Prefs.BonusActivity());
        Prefs.SetNextDateBonus(DateTime.Now.AddSeconds(-1));
        Assert.True(Prefs.BonusActivity());

        // The share window: flag set and now within [StartShare, StartShare + ShareActivityMinutes).
        Prefs.StartShareActivity = true;
        Prefs.StartShare = DateTime.Now.AddMinutes(-1);
        Assert.True(Prefs.StartShareActivity);
        Prefs.StartShare = DateTime.Now.AddMinutes(-Setting.Instance.ShareActivityMinutes - 1);
        Assert.False(Prefs.StartShareActivity);
        Prefs.StartShare = DateTime.Now.AddMinutes(1);
        Assert.False(Prefs.StartShareActivity);
        Prefs.StartShare = DateTime.Now.AddMinutes(-1);
        Prefs.StartShareActivity = false;
        Assert.False(Prefs.StartShareActivity);

        // Dates are kept in the invariant culture whatever the device culture.
        var culture = CultureInfo.CurrentCulture;
        try
        {
            CultureInfo.CurrentCulture = new CultureInfo("ru-RU");
            var date = new DateTime(2020, 3, 14, 15, 9, 26);
            Prefs.DateStartBeggar = date;
            CultureInfo.CurrentCulture = new CultureInfo("en-US");
            Assert.Equal(date, Prefs.DateStartBeggar);
        }
        finally
        {
            CultureInfo.CurrentCulture = culture;
        }

        // A sprite's broken date falls back to the default date; other dates throw.
        PlayerPrefs.SetString("sprite.png", "broken");
        Assert.Equal(new DateTime(2017, 1, 1), Prefs.ReadDateCreateSprite("sprite.png"));
        PlayerPrefs.SetString("_beggarDateStartActivity", "broken");
        Assert.Throws<FormatException>(() => Prefs.DateStartBeggar);

        // With nothing stored the next promo is due now.
        Assert.True(Prefs.NextDateTimeStartPromo <= DateTime.Now);
        Assert.True(Prefs.FirstOne);
        Assert.False(Prefs.FirstOne);
    }

    [Fact]
    public void LanguageRules()
    {
        Fresh("Russian");
        // The first read takes the system language and records it as the main language.
        Assert.Equal("ru", Prefs.CurrentLanguage);
        Assert.True(Prefs.MainLanguageEqualsCurrentLanguage);
        Assert.True(Prefs.CurrentLanguageSystemRussian());
        Prefs.CurrentLanguage = "de";
        Assert.False(Prefs.MainLanguageEqualsCurrentLanguage);
        // Progress is kept per language.
        Prefs.SetCurrentLevelPack("animals", 3, "de", false);
        Assert.Equal(3, Prefs.GetCurrentLevelPack("animals"));
        Assert.Equal(0, Prefs.GetCurrentLevelPack("animals", "ru"));
        // The system language at the first start stays recorded.
        Environment.SetEnvironmentVariable("PICS_LANGUAGE", "English");
        Assert.True(Prefs.CurrentLanguageSystemRussian());

        // A language the game does not have falls back to English.
        Fresh("Japanese");
        Assert.Equal("en", Prefs.CurrentLanguage);
        Assert.False(Prefs.CurrentLanguageSystemRussian());
        // A language set before any read is not the main language.
        Fresh("German");
        Prefs.CurrentLanguage = "de";
        Assert.False(Prefs.MainLanguageEqualsCurrentLanguage);
    }

    [Fact]
    public void VideoPauseStepsThroughTheLanguagesArray()
    {
        Fresh("Russian");
        var setting = Setting.Instance;
        setting.MinutesPauseShowVideoRussian = new[] {1, 2, 3};
        setting.MinutesPauseShowVideoAllNotRussian = new[] {7};
        var minutes = new int[4];
        for (var i = 0; i < 4; i++)
        {
            minutes[i] = Prefs.GetMinutesNotShowVideo();
            Prefs.FinishVideoBlock = DateTime.Now.AddMinutes(minutes[i]);
        }
        Assert.Equal(new[] {1, 2, 3, 1}, minutes);
        Assert.True(Prefs.FinishVideoBlock > DateTime.Now);
    }
}
