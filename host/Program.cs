using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Pics.Controllers;
using Pics.Controllers.Character;
using Pics.Controllers.Dialog;
using Pics.Controllers.Screens;
using Pics.Stubs;
using Pics.Views;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using Object = UnityEngine.Object;
using State = Pics.Controllers.Character.CharacterJacketController.StateCharacter;

namespace Pics.Host
{
    /// <summary>
    /// Plays the engine's part: starts the game-server stand-in, points the game's hosts at it, runs
    /// the loading scene, then reads the player's touches as typed commands, one a line.
    /// </summary>
    public static class Program
    {
        public static GameServer Server;

        public static void Main()
        {
            Start();
            string line;
            while (!Application.QuitRequested && (line = Console.ReadLine()) != null && line.Trim() != "quit")
                Do(line);
            Engine.SendApplicationQuit();
            Server.Stop();
        }

        /// <summary>Starts the server and the loading scene, and runs until the main scene is up.</summary>
        public static void Start()
        {
            Server = GameServer.Start(Path.Combine(Application.persistentDataPath, "server.json"));
            var address = "=127.0.0.1:" + Server.Port;
            Environment.SetEnvironmentVariable("PICS_HOSTS", "pics.test" + address + ",google.com" + address);
            Scenes.Register();
            Scenes.Loading();
            string shown = null;
            Engine.RunUntil(() =>
            {
                // The loading scene's text and percent, each time they change.
                foreach (LoadSceneController load in Object.FindObjectsOfType(typeof(LoadSceneController)))
                    if (load.Progress.text != "" && shown != (shown = load.TextLoad.text + " " + load.Progress.text))
                        Console.WriteLine("[loading] " + shown);
                return Object.FindObjectsOfType(typeof(Controllers.Main.MainController)).Length > 0;
            }, 30);
            Engine.Run(3);
        }

        /// <summary>Runs one command; what the game shows and prints goes to the console.</summary>
        public static void Do(string line)
        {
            var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
            if (words.Length == 0) return;
            switch (words[0])
            {
                case "press":
                    if (Press(words[1], words.Skip(2).ToArray())) Engine.Run(1);
                    break;
                case "tap":
                    // An open dialog covers the picture, as its overlay takes the touch.
                    var pictures = Object.FindObjectsOfType(typeof(HiddenPictureController));
                    if (pictures.Length == 0 || DialogController.Instance.CountActivityDialog > 0)
                    {
                        Console.WriteLine("nothing to tap");
                        break;
                    }
                    ((HiddenPictureController) pictures[0]).OnPointerDown(new PointerEventData {position = new Vector2(float.Parse(words[1]), float.Parse(words[2]))});
                    Engine.Run(1);
                    break;
                case "back":
                    Input.PressKey(KeyCode.Escape);
                    Engine.Run(1);
                    break;
                case "wait":
                    Engine.Run(float.Parse(words[1]));
                    break;
                case "screen":
                    Screen();
                    break;
                default:
                    Console.WriteLine("commands: press <Component>.<Method> [n] [args], tap <x> <y>, back, wait <s>, screen, quit");
                    break;
            }
        }

        /// <summary>Calls a public handler on the n-th active component of that type, as its button does; false when it refuses.</summary>
        private static bool Press(string target, string[] args)
        {
            var names = target.Split('.');
            var index = 0;
            var counted = args.Length > 0 && int.TryParse(args[0], out index);
            var components = Object.FindObjectsOfType<MonoBehaviour>().Where(c => c.GetType().Name == names[0]).ToArray();
            if (index >= components.Length)
            {
                Console.WriteLine($"no active {names[0]} #{index}");
                return false;
            }
            var values = args.Skip(counted ? 1 : 0).ToArray();
            var method = components[index].GetType().GetMethods(BindingFlags.Public | BindingFlags.Instance)
                .FirstOrDefault(m => m.Name == names[1] && m.GetParameters().Length >= values.Length);
            if (method == null)
            {
                Console.WriteLine($"no public method {target} for {values.Length} values");
                return false;
            }
            var refusal = Refusal(components[index], method, values.Length);
            if (refusal != null)
            {
                Console.WriteLine($"no touch reaches {target}: {refusal}");
                return false;
            }
            var parameters = method.GetParameters().Select((p, i) => i < values.Length
                ? Convert.ChangeType(values[i], p.ParameterType)
                : p.HasDefaultValue ? p.DefaultValue : null).ToArray();
            // As a button's handler in Unity, an exception is logged and the game goes on.
            try { method.Invoke(components[index], parameters); }
            catch (TargetInvocationException e) { Console.Error.WriteLine($"[engine] exception in {target}: {e.InnerException}"); }
            return true;
        }

        /// <summary>Why no touch of the player reaches the method on that component, or null when one does.</summary>
        private static string Refusal(Component component, MethodInfo method, int valueCount)
        {
            var button = component.GetComponent<Button>();
            var dialogs = DialogController.Instance.Stack;
            if (valueCount > 1 || method.GetParameters().Count(p => !p.HasDefaultValue) > 1)
                return "a button passes at most one value";
            if (button != null && !button.enabled)
                return "its button is turned off";
            if (dialogs.Count > 0 && !Up(component.transform).Contains(dialogs.Peek().transform))
                return "the open dialog " + dialogs.Peek().GetType().Name + " covers it";
            // The purchase-complete listeners the scene wires to a store button: only the store calls them, after a paid purchase.
            if (Up(component.transform).Last().gameObject.GetComponentsInChildren<IAPButton>(true).Any(iap => iap.onPurchaseCompleteTargets
                    .Where((listener, i) => listener == component && iap.onPurchaseCompleteMethods[i] == method.Name).Any()))
                return "only the store calls it, after a paid purchase";
            return null;
        }

        /// <summary>Prints the open screen, the dialogs on the stack, the pack lists, tutorial pointers, letter tiles and every visible text.</summary>
        public static void Screen()
        {
            Console.WriteLine("screen: " + ScreensControllers.Instance.Current);
            foreach (var dialog in DialogController.Instance.Stack) Console.WriteLine("dialog: " + dialog.GetType().Name);
            // Pack tiles per list in layout order, "index:title" with the index `press PackView.OnClick` takes.
            var packs = Object.FindObjectsOfType(typeof(PackView)).Cast<PackView>().ToList();
            foreach (var list in packs.Where(p => p.Packages != null).GroupBy(p => p.transform.parent?.parent?.name))
                Console.WriteLine(list.Key + ": " + string.Join(", ", list.OrderBy(p => -p.JacketPackRectTransform.anchoredPosition.y)
                    .ThenBy(p => p.JacketPackRectTransform.anchoredPosition.x).Select(p => packs.IndexOf(p) + ":" + p.Packages.Title)));
            foreach (var pointer in Object.FindObjectsOfType(typeof(TutorialController)).Cast<Component>())
                Console.WriteLine("pointer under " + pointer.transform.parent?.name);
            // Letter tiles: "index:letter" in row order, the index is the one `press` takes; (x) is used.
            var tiles = Object.FindObjectsOfType(typeof(CharacterJacketController)).Cast<CharacterJacketController>().ToList();
            foreach (var pool in new[] {false, true})
            {
                var row = tiles.Where(t => (t.CurrentStateCharacter == State.Chars) == pool && t.CurrentStateCharacter != State.EmptyBackTwin)
                    .OrderBy(t => t.Jacket.transform.GetSiblingIndex()).Select(t => tiles.IndexOf(t) + ":" + (t.CurrentStateCharacter == State.Back ? "<"
                        : t.CurrentStateCharacter == State.AnswerEmpty || t.GetChar() == ' ' ? "_"
                        : t.CharPressed || !t.ActivityOnClick ? $"({t.GetChar()})" : t.GetChar().ToString()));
                if (row.Any()) Console.WriteLine((pool ? "pool: " : "answer: ") + string.Join(" ", row));
            }
            foreach (var graphic in Object.FindObjectsOfType(typeof(Graphic)).Cast<Graphic>())
            {
                var text = graphic is TMP_Text tmp ? tmp.text : graphic is Text plain ? plain.text : null;
                if (!string.IsNullOrEmpty(text) && !new[] {graphic.transform, graphic.transform.parent}
                        .Any(t => t?.GetComponent<CharacterController>() != null) && !Faded(graphic))
                    Console.WriteLine($"  {graphic.transform.parent?.name}/{graphic.name}: {text}");
            }
        }

        /// <summary>Whether the graphic's own colour or a group above faded it out.</summary>
        private static bool Faded(Graphic graphic)
        {
            return graphic.color.a <= 0 || Up(graphic.transform).Any(t => t.GetComponent<CanvasGroup>()?.alpha <= 0);
        }

        /// <summary>The object and the objects above it, up to the scene's root.</summary>
        private static IEnumerable<Transform> Up(Transform transform)
        {
            for (; transform != null; transform = transform.parent) yield return transform;
        }
    }
}
