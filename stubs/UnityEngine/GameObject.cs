// Stand-in for the Unity engine's GameObject, Component, Behaviour and MonoBehaviour (the engine is
// not here): components found with "is T", activation that sends Awake/OnEnable/OnDisable, and
// coroutines run by Engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        [NonSerialized] internal readonly List<Component> _components = new List<Component>();
        internal bool _activeSelf = true;
        [NonSerialized] private Transform _transform;

        /// <summary>With typeof(RectTransform) among the types, the transform is a RectTransform.</summary>
        public GameObject(string name, params Type[] components) : this(name, false)
        {
            Attach(components.Contains(typeof(RectTransform)) ? new RectTransform() : new Transform());
            foreach (var type in components) AddComponent(type);
        }

        internal GameObject(string name, bool bare)
        {
            this.name = name;
            Engine.All.Add(this);
        }

        public GameObject gameObject => this;
        public Transform transform => _transform;
        public bool activeSelf => _activeSelf;

        public bool activeInHierarchy =>
            _activeSelf && !_destroyed && (_transform._parent == null || _transform._parent._gameObject.activeInHierarchy);

        internal Component Attach(Component c)
        {
            c._gameObject = this;
            if (c is Transform t)
            {
                if (_transform == null) _components.Insert(0, t);
                else _components[0] = t;
                _transform = t;
            }
            else _components.Add(c);
            return c;
        }

        public void SetActive(bool value)
        {
            if (_activeSelf == value) return;
            _activeSelf = value;
            Propagate();
        }

        /// <summary>Brings every component of the tree in line with its active state.</summary>
        internal void Propagate()
        {
            foreach (var c in _components.ToArray())
                if (c is MonoBehaviour b)
                {
                    b.Refresh();
                    if (!activeInHierarchy) Engine.StopAll(b);
                }
            foreach (var t in _transform._children.ToArray()) t._gameObject.Propagate();
        }

        public T AddComponent<T>() where T : Component => (T) AddComponent(typeof(T));

        /// <summary>Adds the RequireComponent types first; on an active object Awake and OnEnable run at once.</summary>
        public Component AddComponent(Type type)
        {
            foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
                foreach (var t in r.Types)
                    if (!_components.Any(t.IsInstanceOfType)) AddComponent(t);
            // Asking for a second Transform gives back the existing one here. Unity refuses the
            // add and returns null.
            if (type == typeof(Transform)) return _transform;
            if (type == typeof(RectTransform))
            {
                var old = _transform;
                if (!(old is RectTransform)) ((Transform) Attach(new RectTransform())).Replace(old);
                return _transform;
            }
            var c = Attach((Component) Activator.CreateInstance(type, true));
            (c as MonoBehaviour)?.Refresh();
            return c;
        }

        public T GetComponent<T>()
        {
            foreach (var c in _components)
                if (c is T t) return t;
            return default;
        }

        /// <summary>Searches this object and, depth first, its children (inactive ones too when asked).</summary>
        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            var found = GetComponentsInChildren<T>(includeInactive);
            return found.Length > 0 ? found[0] : default;
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            Collect(found, includeInactive);
            return found.ToArray();
        }

        private void Collect<T>(List<T> found, bool includeInactive)
        {
            // The root's own components are taken even when it is inactive. Unity, with
            // includeInactive false, finds nothing on an inactive root.
            found.AddRange(_components.OfType<T>());
            foreach (var t in _transform._children)
                if (includeInactive || t._gameObject._activeSelf) t._gameObject.Collect(found, includeInactive);
        }
    }

    public class Component : Object
    {
        [NonSerialized] internal GameObject _gameObject;

        public GameObject gameObject => _gameObject;
        public Transform transform => _gameObject.transform;
        public T GetComponent<T>() => _gameObject.GetComponent<T>();
    }

    public class Behaviour : Component
    {
        private bool _enabled = true;

        public bool enabled
        {
            get => _enabled;
            set
            {
                if (_enabled == value) return;
                _enabled = value;
                (this as MonoBehaviour)?.Refresh();
            }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        [NonSerialized] internal bool _awoken, _live, _started;

        /// <summary>Awake the first time the object is active; OnEnable/OnDisable as it turns on and off.</summary>
        internal void Refresh()
        {
            var on = !_destroyed && _gameObject.activeInHierarchy;
            if (on && !_awoken)
            {
                _awoken = true;
                Engine.Send(this, "Awake");
                on = !_destroyed && _gameObject.activeInHierarchy;
            }
            if (on && enabled && !_live)
            {
                _live = true;
                Engine.Send(this, "OnEnable");
            }
            else if (!(on && enabled) && _live)
            {
                _live = false;
                Engine.Send(this, "OnDisable");
            }
        }

        /// <summary>Runs the routine to its first yield now; returns null on an inactive object, as Unity does.</summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (!_gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because " + name + " is inactive");
                return null;
            }
            var c = new Coroutine { Owner = this };
            c.Stack.Push(routine);
            Engine.Advance(c);
            if (!c.Done) Engine.Coroutines.Add(c);
            return c;
        }

        public void StopCoroutine(Coroutine routine)
        {
            if (routine != null) routine.Done = true;
        }
    }
}
