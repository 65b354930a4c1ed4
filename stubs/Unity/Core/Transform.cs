// Stand-in of the Unity engine: Transform and RectTransform, the object hierarchy (parent, ordered
// children, sibling index, Find by name or path) and plain positions (no rotation maths: the renderer
// is not rebuilt).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public class Transform : Component, IEnumerable
    {
        [NonSerialized] internal Transform _parent;
        [NonSerialized] internal readonly List<Transform> _children = new List<Transform>();
        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;
        public Quaternion localRotation = Quaternion.identity;

        internal void CopyFrom(Transform o)
        {
            localPosition = o.localPosition; localScale = o.localScale; localRotation = o.localRotation;
            _parent = o._parent; _children.AddRange(o._children);
            if (_parent != null) _parent._children[_parent._children.IndexOf(o)] = this;
            foreach (var c in _children) c._parent = this;
        }

        public Transform parent { get => _parent; set => SetParent(value, true); }
        public Transform root { get { var t = this; while (t._parent != null) t = t._parent; return t; } }
        public int childCount => _children.Count;
        public Transform GetChild(int index)
        {
            if (index < 0 || index >= _children.Count) throw new UnityException("Transform child out of bounds");
            return _children[index];
        }
        public IEnumerator GetEnumerator() => _children.ToList().GetEnumerator();

        public Vector3 position
        {
            // Only the parents' positions are added. Unity also applies the parents' rotation and
            // scale, so the two differ under any rotated or scaled parent.
            get => _parent == null ? localPosition : _parent.position + localPosition;
            set => localPosition = _parent == null ? value : value - _parent.position;
        }
        public Quaternion rotation { get => localRotation; set => localRotation = value; }
        public Vector3 eulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value.x, value.y, value.z); }
        public Vector3 localEulerAngles { get => localRotation.eulerAngles; set => localRotation = Quaternion.Euler(value.x, value.y, value.z); }
        public Vector3 lossyScale => _parent == null ? localScale : Vector3.Scale(_parent.lossyScale, localScale);

        public void SetParent(Transform p) => SetParent(p, true);
        public void SetParent(Transform p, bool worldPositionStays)
        {
            if (p == _parent) return;
            var go = gameObject;
            var world = position;
            if (_parent != null) _parent._children.Remove(this);
            else go._scene?.roots.Remove(go);
            _parent = p;
            if (p != null) { p._children.Add(this); go._scene = null; }
            else { go._scene = SceneManager.activeSceneData; go._scene.roots.Add(go); }
            if (worldPositionStays) position = world;
            Player.RefreshLife(go);
        }

        public int GetSiblingIndex() => _parent != null ? _parent._children.IndexOf(this) : (gameObject._scene?.roots.IndexOf(gameObject) ?? 0);
        public void SetSiblingIndex(int index)
        {
            var list = _parent?._children;
            // For a root object this stub changes nothing, whereas Unity reorders the roots of the
            // object's scene.
            if (list == null) return;
            list.Remove(this);
            list.Insert(Math.Max(0, Math.Min(index, list.Count)), this);
        }
        public void SetAsLastSibling() => SetSiblingIndex(int.MaxValue);
        public void SetAsFirstSibling() => SetSiblingIndex(0);
        public bool IsChildOf(Transform p) { for (var t = this; t != null; t = t._parent) if (t == p) return true; return false; }

        /// <summary>Finds a child by name, or by a path of names separated by '/'.</summary>
        public Transform Find(string n)
        {
            Transform t = this;
            foreach (var part in n.Split('/'))
            {
                t = t._children.FirstOrDefault(c => c.gameObject.name == part);
                if (t == null) return null;
            }
            return t;
        }
        public Transform GetChildByName(string n) => Find(n);

        internal string GetPath() => _parent == null ? gameObject.name : _parent.GetPath() + "/" + gameObject.name;

        /// <summary>
        /// Unity's Translate(Vector3) moves along the object's own axes (Space.Self). Here the
        /// vector is added to localPosition without any rotation.
        /// </summary>
        public void Translate(Vector3 v) => localPosition += v;
        public void Rotate(Vector3 euler) => localRotation = Quaternion.Euler(localEulerAngles.x + euler.x, localEulerAngles.y + euler.y, localEulerAngles.z + euler.z);
        public void Rotate(float x, float y, float z) => Rotate(new Vector3(x, y, z));
        public void DetachChildren() { foreach (var c in _children.ToList()) c.SetParent(null); }
    }

    public class RectTransform : Transform
    {
        public Vector2 anchoredPosition { get => new Vector2(localPosition.x, localPosition.y); set => localPosition = new Vector3(value.x, value.y, localPosition.z); }
        public Vector2 sizeDelta = new Vector2(100, 100);
        public Vector2 pivot = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMin = new Vector2(0.5f, 0.5f);
        public Vector2 anchorMax = new Vector2(0.5f, 0.5f);
        public Vector2 offsetMin, offsetMax;

        public Rect rect => new Rect(-pivot.x * sizeDelta.x, -pivot.y * sizeDelta.y, sizeDelta.x, sizeDelta.y);
        public Vector3 anchoredPosition3D { get => new Vector3(anchoredPosition.x, anchoredPosition.y, localPosition.z); set => anchoredPosition = new Vector2(value.x, value.y); }

        public void GetWorldCorners(Vector3[] fourCornersArray)
        {
            var p = position;
            var r = rect;
            fourCornersArray[0] = p + new Vector3(r.xMin, r.yMin, 0);
            fourCornersArray[1] = p + new Vector3(r.xMin, r.yMax, 0);
            fourCornersArray[2] = p + new Vector3(r.xMax, r.yMax, 0);
            fourCornersArray[3] = p + new Vector3(r.xMax, r.yMin, 0);
        }
        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            if (axis == Axis.Horizontal) sizeDelta = new Vector2(size, sizeDelta.y); else sizeDelta = new Vector2(sizeDelta.x, size);
        }
        public enum Axis { Horizontal, Vertical }
    }

    public class UnityException : Exception { public UnityException(string message) : base(message) { } }
}
