// Stand-in for the Unity engine's UnityEngine.Object (the engine is not here): a destroyed object
// equals null, Destroy waits for the end of the frame, Instantiate clones a whole object tree and
// FindObjectsOfType returns a typed array of the active objects.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        [NonSerialized] internal bool _destroyed;
        private string _name;

        public string name
        {
            get => this is Component c ? c._gameObject._name : _name;
            set
            {
                if (this is Component c) c._gameObject._name = value;
                else _name = value;
            }
        }

        internal static bool Alive(Object o) => (object) o != null && !o._destroyed;

        public static bool operator ==(Object a, Object b) => Alive(a) ? (object) a == b : !Alive(b);
        public static bool operator !=(Object a, Object b) => !(a == b);
        public override bool Equals(object other) => ReferenceEquals(this, other);
        public override int GetHashCode() => base.GetHashCode();

        /// <summary>Deferred: the object goes at the end of the current frame.</summary>
        public static void Destroy(Object obj)
        {
            if (Alive(obj) && !Engine.Doomed.Contains(obj)) Engine.Doomed.Add(obj);
        }

        /// <summary>
        /// Clones the GameObject tree of original. Components get the public fields of game classes and
        /// every field of engine classes; references into the original tree point into the clone.
        /// </summary>
        public static T Instantiate<T>(T original) where T : Object
        {
            var root = original as GameObject ?? (original as Component)?._gameObject;
            if (root == null) return (T) original.MemberwiseClone();
            var map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
            var clone = Copy(root, map);
            clone.name = root.name + "(Clone)";
            foreach (var pair in map)
                if (pair.Key is Component c) CopyFields(c, pair.Value, map);
            clone.Propagate();
            return (T) map[original];
        }

        private static GameObject Copy(GameObject src, Dictionary<Object, Object> map)
        {
            var g = new GameObject(src.name, false) { _activeSelf = src._activeSelf };
            map[src] = g;
            foreach (var c in src._components)
                map[c] = g.Attach((Component) Activator.CreateInstance(c.GetType(), true));
            foreach (var t in src.transform._children)
            {
                var child = Copy(t._gameObject, map).transform;
                child._parent = g.transform;
                g.transform._children.Add(child);
            }
            return g;
        }

        private static void CopyFields(object src, object dst, Dictionary<Object, Object> map)
        {
            for (var t = src.GetType(); t != typeof(Object); t = t.BaseType)
                foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic |
                                              BindingFlags.DeclaredOnly))
                    if (!f.IsDefined(typeof(NonSerializedAttribute)) && !f.IsInitOnly && (f.IsPublic || t.Assembly == typeof(Object).Assembly))
                        f.SetValue(dst, Remap(f.GetValue(src), map));
        }

        private static object Remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object o) return map.TryGetValue(o, out var m) ? m : o;
            if (value is Array a && a.Rank == 1)
            {
                var copy = (Array) a.Clone();
                for (var i = 0; i < a.Length; i++) copy.SetValue(Remap(a.GetValue(i), map), i);
                return copy;
            }
            if (value is IList list && value.GetType().IsGenericType)
            {
                var copy = (IList) Activator.CreateInstance(value.GetType());
                foreach (var x in list) copy.Add(Remap(x, map));
                return copy;
            }
            return value;
        }

        /// <summary>The active objects (and the components on them) of that type, in a typed array.</summary>
        public static Object[] FindObjectsOfType(Type type)
        {
            var found = new List<Object>();
            foreach (var g in Engine.All)
            {
                if (!g.activeInHierarchy) continue;
                if (type.IsInstanceOfType(g)) found.Add(g);
                foreach (var c in g._components)
                    if (type.IsInstanceOfType(c)) found.Add(c);
            }
            var array = (Object[]) Array.CreateInstance(type, found.Count);
            for (var i = 0; i < array.Length; i++) array[i] = found[i];
            return array;
        }

        public static T[] FindObjectsOfType<T>() where T : Object => (T[]) FindObjectsOfType(typeof(T));

        public static T FindObjectOfType<T>() where T : Object
        {
            var all = FindObjectsOfType<T>();
            return all.Length > 0 ? all[0] : null;
        }
    }
}
