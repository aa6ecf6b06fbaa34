// Stand-in for the Unity engine's Application, Screen, SleepTimeout, Input, KeyCode, RuntimePlatform and
// SystemLanguage (the engine is not here): the data folder comes from PICS_DATA, the system language
// from PICS_LANGUAGE; opening a URL and quitting print lines; keys are pressed by the host or a test.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Application
    {
        /// <summary>Stand-in only: set by Quit, the host stops when it is set.</summary>
        public static bool QuitRequested;

        /// <summary>The absolute path of env PICS_DATA (default ./data), created.</summary>
        public static string persistentDataPath
        {
            get
            {
                var env = Environment.GetEnvironmentVariable("PICS_DATA");
                var path = Path.GetFullPath(string.IsNullOrEmpty(env) ? "data" : env).TrimEnd('/', '\\');
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static string temporaryCachePath
        {
            get { return Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "pics-cache")).FullName; }
        }

        /// <summary>The English name of a SystemLanguage in env PICS_LANGUAGE, default English.</summary>
        public static SystemLanguage systemLanguage
        {
            get
            {
                return Enum.TryParse(Environment.GetEnvironmentVariable("PICS_LANGUAGE"), true, out SystemLanguage language)
                    ? language : SystemLanguage.English;
            }
        }

        public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
        public static string version { get { return "1.0"; } }
        public static int targetFrameRate { get; set; } = -1;

        public static void OpenURL(string url)
        {
            Console.WriteLine("[url] " + url);
        }

        public static void Quit()
        {
            Console.WriteLine("[app] quit");
            QuitRequested = true;
        }
    }

    public enum RuntimePlatform { Android }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian,
        Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean,
        Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian,
        Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown
    }

    public static class Screen
    {
        public static int sleepTimeout { get; set; }
    }

    public sealed class SleepTimeout
    {
        public const int NeverSleep = -1;
    }

    public enum KeyCode { Escape = 27 }

    public static class Input
    {
        private static readonly HashSet<KeyCode> _pressed = new HashSet<KeyCode>();

        static Input()
        {
            Engine.Frame += _pressed.Clear;
        }

        public static bool multiTouchEnabled { get; set; } = true;

        public static bool GetKeyDown(KeyCode key)
        {
            return _pressed.Contains(key);
        }

        /// <summary>Stand-in only: GetKeyDown(key) is true during the next frame.</summary>
        public static void PressKey(KeyCode key)
        {
            _pressed.Add(key);
        }
    }
}
