// Stand-in for the Unity engine's AsyncOperation and SceneManagement.SceneManager (the engine is not
// here): scenes are builders registered by the host; loading one takes a few frames.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class AsyncOperation : YieldInstruction
    {
        public bool isDone { get; internal set; }
        public float progress { get; internal set; }
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        private static readonly Dictionary<string, Action> _scenes = new Dictionary<string, Action>();
        private static readonly List<Action> _loading = new List<Action>();

        static SceneManager()
        {
            Engine.Resetting += () =>
            {
                foreach (var step in _loading) Engine.Frame -= step;
                _loading.Clear();
            };
        }

        /// <summary>Stand-in only: what loading the scene builds (the scene file's objects).</summary>
        public static void Register(string name, Action build)
        {
            _scenes[name] = build;
        }

        /// <summary>
        /// Progress rises over three frames to 0.9; the fourth destroys every object of the current
        /// scene, and the fifth, with those gone, runs the scene's builder and completes.
        /// </summary>
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            if (!_scenes.TryGetValue(sceneName, out var build))
                throw new ArgumentException("Scene '" + sceneName + "' is not registered");
            var operation = new AsyncOperation();
            var frames = 0;
            Action step = null;
            step = () =>
            {
                frames++;
                if (frames <= 3) operation.progress = frames * 0.3f;
                else if (frames == 4)
                    foreach (var root in Engine.Objects.Where(o => o.transform.parent == null).ToList())
                        Object.Destroy(root);
                else
                {
                    Engine.Frame -= step;
                    _loading.Remove(step);
                    build();
                    operation.progress = 1f;
                    operation.isDone = true;
                }
            };
            _loading.Add(step);
            Engine.Frame += step;
            return operation;
        }
    }
}
