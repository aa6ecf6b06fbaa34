// Stand-in for the Unity engine's Transform, RectTransform and RectTransformUtility (the engine is not
// here). Nothing is drawn: world position = parent position + localPosition * parent scale, rotation
// is kept as Euler angles, and a RectTransform's rect follows its anchors and sizeDelta.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        [NonSerialized] internal Transform _parent;
        [NonSerialized] internal List<Transform> _children = new List<Transform>();
        private Vector3 _localPosition;
        private Vector3 _localScale = Vector3.one;
        private Vector3 _euler;

        public Transform parent
        {
            get => _parent;
            set => SetParent(value);
        }

        public virtual Vector3 localPosition
        {
            get => _localPosition;
            set => _localPosition = value;
        }

        public Vector3 localScale
        {
            get => _localScale;
            set => _localScale = value;
        }

        public Vector3 lossyScale => _parent == null ? _localScale : Vector3.Scale(_parent.lossyScale, _localScale);

        public Vector3 position
        {
            // World position here only offsets and scales by the parents, with no rotation
            // applied, whereas Unity also turns localPosition by the parent's rotation.
            get => _parent == null ? localPosition : _parent.position + Vector3.Scale(_parent.lossyScale, localPosition);
            set => localPosition = _parent == null ? value : Divide(value - _parent.position, _parent.lossyScale);
        }

        public Vector3 eulerAngles
        {
            // Euler angles are simply summed down the parent chain here; Unity composes the
            // rotations as quaternions, so the results differ once rotations about more than one
            // axis are combined.
            get => _parent == null ? _euler : _parent.eulerAngles + _euler;
            set => _euler = _parent == null ? value : value - _parent.eulerAngles;
        }

        public Quaternion localRotation => Quaternion.Euler(_euler);

        public void Rotate(Vector3 eulers) => _euler += eulers;

        private static Vector3 Divide(Vector3 a, Vector3 b) =>
            new Vector3(b.x == 0 ? 0 : a.x / b.x, b.y == 0 ? 0 : a.y / b.y, b.z == 0 ? 0 : a.z / b.z);

        public void SetParent(Transform parent) => SetParent(parent, true);

        /// <summary>worldPositionStays false keeps the local position, rotation and scale.</summary>
        public void SetParent(Transform parent, bool worldPositionStays)
        {
            if ((object) parent == _parent) return;
            for (var p = parent; p != null; p = p._parent)
                if (p == this) return;
            Vector3 pos = position, scale = lossyScale, euler = eulerAngles;
            _parent?._children.Remove(this);
            _parent = parent;
            parent?._children.Add(this);
            if (worldPositionStays)
            {
                position = pos;
                _localScale = parent == null ? scale : Divide(scale, parent.lossyScale);
                eulerAngles = euler;
            }
            _gameObject.Propagate();
        }

        /// <summary>Takes the place of the object's plain Transform (a RectTransform replacing it).</summary>
        internal void Replace(Transform old)
        {
            _parent = old._parent;
            if (_parent != null) _parent._children[_parent._children.IndexOf(old)] = this;
            _children = old._children;
            foreach (var c in _children) c._parent = this;
            localPosition = old.localPosition;
            _localScale = old._localScale;
            _euler = old._euler;
            old._destroyed = true;
        }

        public int GetSiblingIndex() => _parent == null ? 0 : _parent._children.IndexOf(this);

        public void SetSiblingIndex(int index)
        {
            if (_parent == null) return;
            _parent._children.Remove(this);
            _parent._children.Insert(Math.Clamp(index, 0, _parent._children.Count), this);
        }

        public void SetAsFirstSibling() => SetSiblingIndex(0);
        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);
    }

    /// <summary>anchoredPosition is stored; localPosition is derived from it and the parent's rect.</summary>
    public sealed class RectTransform : Transform
    {
        private float _z;
        public Vector2 anchoredPosition { get; set; }
        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 sizeDelta { get; set; } = new Vector2(100, 100);

        private Vector2 AnchorReference()
        {
            if (!(parent is RectTransform p)) return Vector2.zero;
            var r = p.rect;
            return new Vector2(r.x + r.width * (anchorMin.x + (anchorMax.x - anchorMin.x) * pivot.x),
                r.y + r.height * (anchorMin.y + (anchorMax.y - anchorMin.y) * pivot.y));
        }

        public override Vector3 localPosition
        {
            get
            {
                var a = AnchorReference();
                return new Vector3(anchoredPosition.x + a.x, anchoredPosition.y + a.y, _z);
            }
            set
            {
                var a = AnchorReference();
                anchoredPosition = new Vector2(value.x - a.x, value.y - a.y);
                _z = value.z;
            }
        }

        public Rect rect
        {
            get
            {
                var p = parent is RectTransform r ? r.rect : new Rect(0, 0, 0, 0);
                float w = p.width * (anchorMax.x - anchorMin.x) + sizeDelta.x,
                    h = p.height * (anchorMax.y - anchorMin.y) + sizeDelta.y;
                return new Rect(-pivot.x * w, -pivot.y * h, w, h);
            }
        }

        public Vector2 offsetMin
        {
            get => anchoredPosition - Vector2.Scale(sizeDelta, pivot);
            set
            {
                var offset = value - offsetMin;
                sizeDelta -= offset;
                anchoredPosition += Vector2.Scale(offset, Vector2.one - pivot);
            }
        }

        public Vector2 offsetMax
        {
            get => anchoredPosition + Vector2.Scale(sizeDelta, Vector2.one - pivot);
            set
            {
                var offset = value - offsetMax;
                sizeDelta += offset;
                anchoredPosition += Vector2.Scale(offset, pivot);
            }
        }
    }

    public static class RectTransformUtility
    {
        /// <summary>The screen point relative to the rect's pivot, in its local units (always hits).</summary>
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam,
            out Vector2 localPoint)
        {
            // The camera is ignored and the screen point is taken as a world point, so this always
            // returns true; Unity projects the point through the camera onto the rect's plane and
            // can return false.
            Vector3 p = rect.position, s = rect.lossyScale;
            localPoint = new Vector2(s.x == 0 ? 0 : (screenPoint.x - p.x) / s.x, s.y == 0 ? 0 : (screenPoint.y - p.y) / s.y);
            return true;
        }
    }
}
