// Stand-in for the Unity engine's player loop (the engine is not here): simulated frames at a fixed
// step, the lifecycle messages sent by reflection, coroutines and deferred Destroy. `Engine` is the
// stand-in's own API, driven by the host and the tests; Time, Debug and the yield types are Unity's.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FrameTime = 0.05f;
        internal static double Now;
        internal static readonly List<GameObject> All = new List<GameObject>();
        internal static readonly List<Coroutine> Coroutines = new List<Coroutine>();
        internal static readonly List<Object> Doomed = new List<Object>();
        private static readonly Dictionary<(Type, string), MethodInfo> Methods = new Dictionary<(Type, string), MethodInfo>();

        /// <summary>Raised once a frame after the coroutines (tweens and input advance here).</summary>
        public static event Action Frame;
        /// <summary>Raised by Reset after every object is gone.</summary>
        public static event Action Resetting;

        public static IEnumerable<GameObject> Objects => All.ToArray();

        public static void Step()
        {
            Now += FrameTime;
            // Components added during Start are not started yet, so they get no Update this frame.
            var behaviours = Behaviours();
            foreach (var b in behaviours)
                if (!b._started && b._live && !b._destroyed)
                {
                    b._started = true;
                    Send(b, "Start");
                }
            foreach (var b in behaviours)
                if (b._started && b._live && !b._destroyed) Send(b, "Update");
            foreach (var c in Coroutines.ToArray())
                if (!c.Done && c.Ready) Advance(c);
            Coroutines.RemoveAll(c => c.Done);
            Frame?.Invoke();
            var doomed = Doomed.ToArray();
            Doomed.Clear();
            foreach (var o in doomed) Kill(o);
        }

        public static void Run(float seconds)
        {
            var end = Now + seconds - 1e-6;
            while (Now < end) Step();
        }

        public static bool RunUntil(Func<bool> condition, float maxSeconds)
        {
            var end = Now + maxSeconds - 1e-6;
            while (!condition())
            {
                if (Now >= end) return false;
                Step();
            }
            return true;
        }

        /// <summary>Destroys every object at once, without messages, and forgets all coroutines.</summary>
        public static void Reset()
        {
            foreach (var g in All.ToArray()) Mark(g);
            All.Clear();
            Coroutines.Clear();
            Doomed.Clear();
            Resetting?.Invoke();
        }

        public static void SendApplicationPause(bool paused)
        {
            foreach (var b in Behaviours())
                if (b._awoken && b.gameObject.activeInHierarchy) Send(b, "OnApplicationPause", paused);
        }

        public static void SendApplicationQuit()
        {
            foreach (var b in Behaviours())
                if (b._awoken && b.gameObject.activeInHierarchy) Send(b, "OnApplicationQuit");
        }

        private static MonoBehaviour[] Behaviours() =>
            All.ToArray().SelectMany(g => g._components.OfType<MonoBehaviour>()).ToArray();

        /// <summary>Calls a lifecycle message (any access level, most derived first) if the class has it.</summary>
        internal static void Send(MonoBehaviour b, string name, params object[] args)
        {
            var type = b.GetType();
            if (!Methods.TryGetValue((type, name), out var m))
            {
                for (var t = type; m == null && t != typeof(MonoBehaviour); t = t.BaseType)
                    m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic |
                                     BindingFlags.DeclaredOnly)
                        .FirstOrDefault(x => x.Name == name && x.GetParameters().Length == args.Length);
                Methods[(type, name)] = m;
            }
            if (m == null) return;
            try { m.Invoke(b, args); }
            catch (TargetInvocationException e) { Report(type.Name + "." + name, e.InnerException); }
        }

        /// <summary>Like Unity, an exception in a message or coroutine is logged and the frame goes on.</summary>
        internal static void Report(string where, Exception e) =>
            Console.Error.WriteLine("[engine] exception in " + where + ": " + e);

        /// <summary>Runs a coroutine until its next yield; nested enumerators run as sub-coroutines.</summary>
        internal static void Advance(Coroutine c)
        {
            while (!c.Done)
            {
                var e = c.Stack.Peek();
                bool moved;
                try { moved = e.MoveNext(); }
                catch (Exception x)
                {
                    Report("coroutine of " + c.Owner.GetType().Name, x);
                    c.Done = true;
                    break;
                }
                if (c.Done) break;
                if (!moved)
                {
                    c.Stack.Pop();
                    c.Done = c.Stack.Count == 0;
                    continue;
                }
                c.Wait = e.Current;
                if (c.Wait is WaitForSeconds w) c.Until = Now + w.Seconds;
                else if (c.Wait is IEnumerator inner)
                {
                    c.Stack.Push(inner);
                    continue;
                }
                break;
            }
        }

        internal static void StopAll(MonoBehaviour b)
        {
            foreach (var c in Coroutines)
                if (c.Owner == (object) b) c.Done = true;
        }

        internal static void Kill(Object o)
        {
            if (!Object.Alive(o)) return;
            if (o is GameObject g)
            {
                g.SetActive(false);
                g.transform._parent?._children.Remove(g.transform);
                Mark(g);
            }
            else if (o is Component c)
            {
                c._destroyed = true;
                if (c is MonoBehaviour b)
                {
                    b.Refresh();
                    StopAll(b);
                }
                c._gameObject._components.Remove(c);
            }
            else o._destroyed = true;
        }

        private static void Mark(GameObject g)
        {
            g._destroyed = true;
            All.Remove(g);
            foreach (var c in g._components)
            {
                c._destroyed = true;
                if (c is MonoBehaviour b) StopAll(b);
            }
            foreach (var t in g.transform._children) Mark(t._gameObject);
        }
    }

    public static class Time
    {
        public static float deltaTime => Engine.FrameTime;
    }

    /// <summary>Writes to stderr only when the PICS_DEBUG setting is present.</summary>
    public static class Debug
    {
        private static void Write(object message)
        {
            if (!string.IsNullOrEmpty(Environment.GetEnvironmentVariable("PICS_DEBUG")))
                Console.Error.WriteLine(message);
        }

        public static void Log(object message) => Write(message);
        public static void LogError(object message) => Write(message);
    }

    public class YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour Owner;
        internal readonly Stack<IEnumerator> Stack = new Stack<IEnumerator>();
        internal object Wait;
        internal double Until;
        internal bool Done;

        internal bool Ready => Wait is WaitForSeconds ? Engine.Now >= Until - 1e-6 : !(Wait is Coroutine o) || o.Done;
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float Seconds;

        public WaitForSeconds(float seconds)
        {
            Seconds = seconds;
        }
    }

    /// <summary>Runs as a sub-coroutine that waits while keepWaiting is true.</summary>
    public abstract class CustomYieldInstruction : IEnumerator
    {
        public abstract bool keepWaiting { get; }
        public object Current => null;
        public bool MoveNext() => keepWaiting;
        public void Reset() { }
    }
}
