// Stand-in for Unity's Transform, RectTransform and RectTransformUtility.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum Space
    {
        World,
        Self
    }

    public class Transform : Component
    {
        internal Transform _parent;
        internal readonly List<Transform> _children = new List<Transform>();
        private Vector3 _localPosition;
        private Quaternion _localRotation = Quaternion.identity;
        private Vector3 _localScale = Vector3.one;

        internal Transform()
        {
        }

        public Transform parent
        {
            get => _parent;
            set => SetParent(value, true);
        }

        public Transform root => _parent == null ? this : _parent.root;
        public int childCount => _children.Count;
        public Vector3 localPosition { get => _localPosition; set => _localPosition = value; }
        public Quaternion localRotation { get => _localRotation; set => _localRotation = value; }
        public Vector3 localScale { get => _localScale; set => _localScale = value; }

        public Vector3 position
        {
            get => _parent == null ? _localPosition : _parent.TransformPoint(_localPosition);
            set => _localPosition = _parent == null ? value : _parent.InverseTransformPoint(value);
        }

        public Quaternion rotation
        {
            get => _parent == null ? _localRotation : _parent.rotation * _localRotation;
            set => _localRotation = _parent == null ? value : Quaternion.Inverse(_parent.rotation) * value;
        }

        public Vector3 lossyScale => _parent == null ? _localScale : Vector3.Scale(_parent.lossyScale, _localScale);
        public Vector3 localEulerAngles { get => _localRotation.eulerAngles; set => _localRotation = Quaternion.Euler(value); }
        public Vector3 forward { get => rotation * Vector3.forward; set => rotation = Quaternion.LookRotation(value); }

        public Transform GetChild(int index) => _children[index];

        /// <summary>A direct child by name ("a/b" walks down).</summary>
        public Transform Find(string n)
        {
            Transform current = this;
            foreach (string part in n.Split('/'))
            {
                current = current?._children.Find(c => c.name == part);
            }

            return current;
        }

        public Vector3 TransformPoint(Vector3 point)
        {
            for (Transform t = this; t != null; t = t._parent)
            {
                point = t._localPosition + t._localRotation * Vector3.Scale(t._localScale, point);
            }

            return point;
        }

        public Vector3 InverseTransformPoint(Vector3 point)
        {
            Vector3 local = _parent == null ? point : _parent.InverseTransformPoint(point);
            Vector3 p = Quaternion.Inverse(_localRotation) * (local - _localPosition);
            return new Vector3(p.x / _localScale.x, p.y / _localScale.y, p.z / _localScale.z);
        }

        /// <summary>In self space.</summary>
        public void Rotate(float xAngle, float yAngle, float zAngle) => _localRotation = _localRotation * Quaternion.Euler(xAngle, yAngle, zAngle);

        public void LookAt(Transform target) => LookAt(target.position);

        public void LookAt(Vector3 worldPosition)
        {
            Vector3 direction = worldPosition - position;
            if (direction != Vector3.zero)
            {
                rotation = Quaternion.LookRotation(direction);
            }
        }

        public void SetParent(Transform p) => SetParent(p, true);

        /// <summary>Re-parents (keeping the world pose if asked), tells both parents, and re-checks activation.</summary>
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == _parent)
            {
                return;
            }

            Vector3 worldPosition = position, scale = lossyScale;
            Quaternion worldRotation = rotation;
            bool wasActive = _gameObject.activeInHierarchy;
            Engine.SceneData scene = _gameObject.SceneData;
            Transform old = _parent;
            if (old != null)
            {
                old._children.Remove(this);
            }
            else
            {
                scene.Roots.Remove(_gameObject);
            }

            _parent = p;
            if (p != null)
            {
                p._children.Add(this);
            }
            else
            {
                _gameObject._scene = scene;
                scene.Roots.Add(_gameObject);
            }

            if (worldPositionStays)
            {
                position = worldPosition;
                rotation = worldRotation;
                Vector3 parentScale = p == null ? Vector3.one : p.lossyScale;
                _localScale = new Vector3(scale.x / parentScale.x, scale.y / parentScale.y, scale.z / parentScale.z);
            }

            // Only the old and new parents get a message; the moved object gets no
            // OnTransformParentChanged, which Unity sends.
            if (old != null)
            {
                Engine.SendAll(old._gameObject, "OnTransformChildrenChanged", null, true);
            }

            if (p != null)
            {
                Engine.SendAll(p._gameObject, "OnTransformChildrenChanged", null, true);
            }

            if (wasActive != _gameObject.activeInHierarchy)
            {
                Engine.Refresh(_gameObject);
            }
        }

        /// <summary>Adding a RectTransform replaces the plain Transform, as in Unity.</summary>
        internal static void ReplaceWithRect(GameObject go)
        {
            Transform old = go.transform;
            var rt = new RectTransform
            {
                _gameObject = go, _parent = old._parent, _localPosition = old._localPosition, _localRotation = old._localRotation,
                _localScale = old._localScale
            };
            rt._children.AddRange(old._children);
            rt._children.ForEach(c => c._parent = rt);
            if (old._parent != null)
            {
                old._parent._children[old._parent._children.IndexOf(old)] = rt;
            }

            go._components[0] = rt;
            old._destroyed = true;
        }
    }

    public sealed class RectTransform : Transform
    {
        /// <summary>
        /// Starts at zero here; a RectTransform added in Unity starts at 100 by 100.
        /// </summary>
        internal Vector2 _sizeDelta;

        internal RectTransform()
        {
        }

        public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
        public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);

        /// <summary>Plain stand-in: the local position's x and y.</summary>
        public Vector2 anchoredPosition
        {
            get => localPosition;
            set => localPosition = new Vector3(value.x, value.y, localPosition.z);
        }

        public Vector2 sizeDelta
        {
            get => _sizeDelta;
            set
            {
                if (value == _sizeDelta)
                {
                    return;
                }

                _sizeDelta = value;
                Engine.SendAll(_gameObject, "OnRectTransformDimensionsChange", null, true);
            }
        }

        /// <summary>Plain stand-in: the size is sizeDelta (anchor stretch ignored), placed around the pivot.</summary>
        public Rect rect => new Rect(-pivot.x * _sizeDelta.x, -pivot.y * _sizeDelta.y, _sizeDelta.x, _sizeDelta.y);
    }

    /// <summary>Screen space is taken as the world space of an overlay canvas.</summary>
    public static class RectTransformUtility
    {
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint) =>
            rect.rect.Contains(rect.InverseTransformPoint(screenPoint));

        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            // cam is ignored and the result is always true; Unity casts through the camera onto
            // the rectangle's plane and returns false when the ray misses it.
            localPoint = rect.InverseTransformPoint(screenPoint);
            return true;
        }
    }
}
