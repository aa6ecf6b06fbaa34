using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Pics.Controllers.Character;
using Pics.Controllers.Dialog;
using Pics.Controllers.Game;
using Pics.Controllers.Progress;
using Pics.Controllers.Screens;
using Pics.Controllers.Main;
using Pics.Controllers.Scroll;
using Pics.Host;
using Pics.Models;
using Pics.Views;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;
using State = Pics.Controllers.Character.CharacterJacketController.StateCharacter;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Pics.Tests;

/// <summary>Base of the test classes: after each test, the engine reported no exception.</summary>
public abstract class GameTest : IDisposable
{
    public void Dispose() => Game.NoErrors();
}

/// <summary>A fresh game for each test: new data folder, static caches cleared, server restarted.</summary>
public static class Game
{
    public static StringWriter Out, Err;

    /// <summary>Ends the running game: server stopped, objects gone, static caches cleared.</summary>
    private static void Clear()
    {
        Program.Server?.Stop();
        Program.Server = null;
        Engine.Reset();
        foreach (var type in new[] {typeof(Config).Assembly, typeof(Engine).Assembly}.SelectMany(a => a.GetTypes()))
        foreach (var field in type.GetFields(BindingFlags.Static | BindingFlags.NonPublic | BindingFlags.Public))
        {
            if (type.ContainsGenericParameters || field.IsLiteral) continue;
            // Singleton caches (Config, SettingsPrefs, LoadLocalizeJson, LoadResources, factories...).
            if (!field.IsInitOnly && field.FieldType == type) field.SetValue(null, null);
            // Stand-in services held in readonly statics (the sign-in networks): forget their user.
            else if (field.IsInitOnly && field.FieldType.Assembly == typeof(Engine).Assembly && field.FieldType.IsClass)
                foreach (var f in field.FieldType.GetFields(BindingFlags.Instance | BindingFlags.NonPublic))
                    if (!f.IsInitOnly) f.SetValue(field.GetValue(null), null);
        }
        Application.QuitRequested = false;
        PlayerPrefs.Reload();
    }

    /// <summary>Clears the old game and points the data folder at a new temporary one.</summary>
    public static void Fresh(string language = "English")
    {
        Clear();
        var old = Environment.GetEnvironmentVariable("PICS_DATA");
        if (old != null && old.Contains("pics-tests") && Directory.Exists(old)) Directory.Delete(old, true);
        var dir = Path.Combine(Path.GetTempPath(), "pics-tests", Guid.NewGuid().ToString("N"));
        Environment.SetEnvironmentVariable("PICS_DATA", dir);
        Environment.SetEnvironmentVariable("PICS_LANGUAGE", language);
        Environment.SetEnvironmentVariable("PICS_SOCIAL", null);
        PlayerPrefs.Reload();
        Console.SetOut(Out = new StringWriter());
        Console.SetError(Err = new StringWriter());
    }

    /// <summary>Starts the game as the host does, from a fresh data folder.</summary>
    public static void Start(string language = "English", Action before = null)
    {
        Fresh(language);
        before?.Invoke();
        Program.Start();
    }

    /// <summary>The game's own second start on the same data folder.</summary>
    public static void Restart()
    {
        Clear();
        Program.Start();
    }

    public static SettingsPrefs Prefs => SettingsPrefs.Instance;
    public static string Log => Out.ToString();
    public static ScreensControllers.Screens Current => ScreensControllers.Instance.Current;
    public static string Data(string path) => Path.Combine(Application.persistentDataPath, path);
    public static void PayNext() => UnityEngine.Purchasing.IAPButton.IAPButtonStoreManager.Instance.PayNextPurchase();

    public static T Find<T>(int n = 0) where T : Object => Object.FindObjectsOfType<T>().ElementAtOrDefault(n);

    public static T Top<T>() where T : Dialog => DialogController.Instance.Stack.Count > 0 ? DialogController.Instance.Stack.Peek() as T : null;

    public static string Screen()
    {
        var old = Console.Out;
        var text = new StringWriter();
        Console.SetOut(text);
        Program.Screen();
        Console.SetOut(old);
        return text.ToString();
    }

    public static void Do(params string[] lines)
    {
        foreach (var line in lines) Program.Do(line);
    }

    /// <summary>The packs shown in the grid (or the bought row), in their places.</summary>
    public static string[] Packs(bool row = false)
    {
        var content = row ? Find<ScrollHorizontalPackController>().Content : Find<ScrollVerticalGridPackController>().Content;
        return Object.FindObjectsOfType<PackView>().Where(v => v.Packages != null && v.JacketPackRectTransform.parent == content)
            .OrderBy(v => -v.JacketPackRectTransform.anchoredPosition.y).ThenBy(v => v.JacketPackRectTransform.anchoredPosition.x)
            .Select(v => v.Packages.Id).ToArray();
    }

    /// <summary>A started game past its tutorials, optionally prepared before the start.</summary>
    public static void StartPlain(string language = "English", Action before = null)
    {
        Start(language, () =>
        {
            Prefs.TutorialPackActivity = Prefs.TutorialGameDialogActivity = Prefs.TutorialActivity = Prefs.TutorialBuyOnClick = false;
            before?.Invoke();
        });
        // The first start's random pick of the share offer, made fixed.
        Prefs.ShowShareDialog = false;
    }

    /// <summary>The sign-in stand-in's accounts file (PICS_SOCIAL).</summary>
    public static void Social(string json)
    {
        File.WriteAllText(Data("social.json"), json);
        Environment.SetEnvironmentVariable("PICS_SOCIAL", Data("social.json"));
    }

    public static Pack Pack(string id) => Config.Instance.Packs.Find(p => p.Id == id);

    /// <summary>Opens a bought pack's progress from its tile and plays it.</summary>
    public static void Play(string id)
    {
        Pack(id).PackView.OnClick();
        Engine.Run(1);
        Find<ProgressController>().Play();
        Engine.Run(2);
    }

    /// <summary>The word of the level being played.</summary>
    public static string Word() => ((Level) typeof(GameController).GetField("_currentLevel", BindingFlags.NonPublic | BindingFlags.Instance)
        .GetValue(GameController.Instance)).Word;

    /// <summary>Taps the pool tiles of these letters, one after another.</summary>
    public static void Type(string letters)
    {
        foreach (var c in letters)
        {
            Object.FindObjectsOfType<CharacterJacketController>().First(t => t.CurrentStateCharacter == State.Chars
                && t.ActivityOnClick && !t.CharPressed && t.GetChar() == c).OnClicCharacterButton();
            Engine.Run(0.3f);
        }
        Engine.Run(1);
    }

    public static CharacterJacketController[] Slots() => Object.FindObjectsOfType<CharacterJacketController>()
        .Where(t => t.CurrentStateCharacter == State.Answer || t.CurrentStateCharacter == State.AnswerEmpty).ToArray();

    public static void NoErrors() => Assert.DoesNotContain("[engine] exception", Err.ToString());
}
