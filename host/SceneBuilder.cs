using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

namespace Pics.Host
{
    /// <summary>
    /// Builds in code what a scene file would hold. Each component's empty public object fields get
    /// a child object carrying the field's type, as the inspector would have set them; scene-wide
    /// controllers are made once and shared; a GameObject field named in Kinds holds that component,
    /// and one marked as a prefab is kept under an inactive holder for Instantiate.
    /// </summary>
    public class SceneBuilder
    {
        private readonly Dictionary<Type, Component> _shared = new Dictionary<Type, Component>();
        private readonly Dictionary<string, Type> _kinds;
        private readonly HashSet<string> _prefabs;
        private readonly Func<Type, bool> _isShared;
        private readonly Action<SceneBuilder, Component> _values;
        public readonly GameObject Root;
        public readonly GameObject Prefabs;

        public SceneBuilder(string name, Dictionary<string, Type> kinds, HashSet<string> prefabs,
            Func<Type, bool> isShared, Action<SceneBuilder, Component> values)
        {
            _kinds = kinds;
            _prefabs = prefabs;
            _isShared = isShared;
            _values = values;
            Root = new GameObject(name, typeof(RectTransform));
            Root.SetActive(false);
            Prefabs = new GameObject(name + " prefabs", typeof(RectTransform));
            Prefabs.SetActive(false);
        }

        /// <summary>The scene's one component of type T, made under the root when missing.</summary>
        public T Get<T>() where T : Component
        {
            return (T) Get(typeof(T), Root);
        }

        public Component Get(Type type, GameObject parent = null)
        {
            return _shared.TryGetValue(type, out var found) ? found : Make(type, type.Name, parent ?? Root);
        }

        private Component Make(Type type, string name, GameObject parent)
        {
            var gameObject = new GameObject(name, typeof(RectTransform));
            gameObject.transform.SetParent(parent.transform, false);
            var component = type == typeof(RectTransform) || type == typeof(Transform)
                ? gameObject.transform
                : gameObject.AddComponent(type);
            if (_isShared(type)) _shared[type] = component;
            // A pooled prefab's root is its jacket: the pool moves and hides the whole object.
            if (parent == Prefabs)
                foreach (var field in type.GetFields().Where(f => f.Name.StartsWith("Jacket")))
                    field.SetValue(component, field.FieldType == typeof(GameObject) ? gameObject : (object) gameObject.transform);
            Wire(component);
            return component;
        }

        /// <summary>Fills the empty object fields of a component, then applies the scene's values.</summary>
        public void Wire(Component component)
        {
            foreach (var field in component.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
            {
                var type = field.FieldType;
                if (field.IsInitOnly || !type.IsValueType && field.GetValue(component) != null) continue;
                var key = field.DeclaringType.Name + "." + field.Name;
                if (typeof(Component).IsAssignableFrom(type))
                    field.SetValue(component, _isShared(type) ? Get(type, component.gameObject) : Make(type, field.Name, component.gameObject));
                else if (type == typeof(GameObject))
                    field.SetValue(component, MakeObject(key, field.Name, component.gameObject));
                else if (type == typeof(Sprite))
                    field.SetValue(component, Blank());
                else if (type == typeof(AudioClip))
                    field.SetValue(component, AudioClip.Create(field.Name, 1, 1, 44100, false));
                else if (type.IsArray)
                    field.SetValue(component, Array.CreateInstance(type.GetElementType(), 0));
                else if (type.IsGenericType && !type.IsValueType)
                    field.SetValue(component, Activator.CreateInstance(type));
                else if (type == typeof(float) && field.Name.StartsWith("Duration") && (float) field.GetValue(component) == 0)
                    field.SetValue(component, 0.3f);
            }
            _values(this, component);
        }

        private GameObject MakeObject(string key, string name, GameObject parent)
        {
            if (_kinds.TryGetValue(key, out var type))
                return Make(type, name, _prefabs.Contains(key) ? Prefabs : parent).gameObject;
            var gameObject = new GameObject(name, typeof(RectTransform));
            gameObject.transform.SetParent(parent.transform, false);
            gameObject.AddComponent<UnityEngine.UI.Image>();
            gameObject.AddComponent<CanvasGroup>();
            return gameObject;
        }

        /// <summary>Adds n fresh components of type T under the parent, wired as the rest.</summary>
        public List<T> Many<T>(Component parent, int n, string name) where T : Component
        {
            var list = new List<T>();
            for (var i = 0; i < n; i++) list.Add((T) Make(typeof(T), name + i, parent.gameObject));
            return list;
        }

        public static Sprite Blank()
        {
            return Sprite.Create(new Texture2D(4, 4), new Rect(0, 0, 4, 4), new Vector2(0.5f, 0.5f), 100);
        }

        /// <summary>Wakes the scene, as a loaded scene file does.</summary>
        public void Activate()
        {
            Root.SetActive(true);
        }
    }
}
