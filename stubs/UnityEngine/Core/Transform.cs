// Stand-in for Unity's Transform: local position, rotation and scale in a parent chain.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        private Transform _parent;
        internal readonly List<Transform> children = new List<Transform>();
        private Vector3 _localPosition = Vector3.zero;
        private Quaternion _localRotation = Quaternion.identity;
        private Vector3 _localScale = Vector3.one;

        public Vector3 localPosition
        {
            get { return _localPosition; }
            set { _localPosition = value; }
        }

        public Quaternion localRotation
        {
            get { return _localRotation; }
            set { _localRotation = value; }
        }

        public Vector3 localScale
        {
            get { return _localScale; }
            set { _localScale = value; }
        }

        public Vector3 position
        {
            get { return _parent == null ? _localPosition : _parent.LocalToWorld(_localPosition); }
            set { _localPosition = _parent == null ? value : _parent.WorldToLocal(value); }
        }

        public Quaternion rotation
        {
            get { return _parent == null ? _localRotation : _parent.rotation * _localRotation; }
            set { _localRotation = _parent == null ? value : Inverse(_parent.rotation) * value; }
        }

        /// <summary>The product of the local scales up the chain (rotation skew is ignored).</summary>
        public Vector3 lossyScale
        {
            get { return _parent == null ? _localScale : Multiply(_parent.lossyScale, _localScale); }
        }

        public Transform parent
        {
            get { return _parent; }
            set { SetParent(value, true); }
        }

        public Transform root
        {
            get { return _parent == null ? this : _parent.root; }
        }

        public int childCount
        {
            get { return children.Count; }
        }

        public Transform GetChild(int index)
        {
            // An index out of range throws the List's ArgumentOutOfRangeException here, whereas
            // Unity throws a UnityException reporting that the transform child is out of bounds.
            return children[index];
        }

        /// <summary>A child by name, or a path of names separated by '/'.</summary>
        public Transform Find(string n)
        {
            var current = this;
            foreach (var part in n.Split('/'))
            {
                current = current.children.Find(c => c.name == part);
                if (current == null)
                {
                    return null;
                }
            }
            return current;
        }

        public void SetParent(Transform p)
        {
            SetParent(p, true);
        }

        /// <summary>With worldPositionStays the world position, rotation and scale are kept, else the local ones.</summary>
        public void SetParent(Transform p, bool worldPositionStays)
        {
            for (var t = p; t != null; t = t._parent)
            {
                if (ReferenceEquals(t, this))
                {
                    throw new InvalidOperationException("A transform cannot be parented under itself.");
                }
            }

            var worldPosition = position;
            var worldRotation = rotation;
            var worldScale = lossyScale;

            if (_parent != null)
            {
                _parent.children.Remove(this);
            }
            _parent = p;
            if (p != null)
            {
                p.children.Add(this);
            }

            if (worldPositionStays)
            {
                position = worldPosition;
                rotation = worldRotation;
                var parentScale = p == null ? Vector3.one : p.lossyScale;
                _localScale = new Vector3(Divide(worldScale.x, parentScale.x), Divide(worldScale.y, parentScale.y),
                    Divide(worldScale.z, parentScale.z));
            }
            Engine.RefreshTree(gameObject);
        }

        public void Rotate(float xAngle, float yAngle, float zAngle, Space relativeTo = Space.Self)
        {
            var turn = Quaternion.Euler(xAngle, yAngle, zAngle);
            if (relativeTo == Space.Self)
            {
                _localRotation = _localRotation * turn;
            }
            else
            {
                rotation = turn * rotation;
            }
        }

        /// <summary>A point in this transform's space to world space.</summary>
        internal Vector3 LocalToWorld(Vector3 point)
        {
            var p = _localRotation * Multiply(_localScale, point) + _localPosition;
            return _parent == null ? p : _parent.LocalToWorld(p);
        }

        /// <summary>A world point to this transform's space.</summary>
        internal Vector3 WorldToLocal(Vector3 point)
        {
            var p = (_parent == null ? point : _parent.WorldToLocal(point)) - _localPosition;
            p = Inverse(_localRotation) * p;
            return new Vector3(Divide(p.x, _localScale.x), Divide(p.y, _localScale.y), Divide(p.z, _localScale.z));
        }

        /// <summary>Attaches under p keeping the local values (used when copying a hierarchy).</summary>
        internal void AttachRaw(Transform p)
        {
            _parent = p;
            p.children.Add(this);
        }

        /// <summary>Takes the place of old in its hierarchy (a RectTransform replacing a Transform).</summary>
        internal void TakeOver(Transform old)
        {
            _localPosition = old._localPosition;
            _localRotation = old._localRotation;
            _localScale = old._localScale;
            _parent = old._parent;
            if (_parent != null)
            {
                _parent.children[_parent.children.IndexOf(old)] = this;
            }
            children.AddRange(old.children);
            foreach (var child in children)
            {
                child._parent = this;
            }
            old.children.Clear();
            old._parent = null;
        }

        /// <summary>Removes this transform from its parent's children (when its object is destroyed).</summary>
        internal void Detach()
        {
            if (_parent != null)
            {
                _parent.children.Remove(this);
                _parent = null;
            }
        }

        private static Quaternion Inverse(Quaternion q)
        {
            return new Quaternion(-q.x, -q.y, -q.z, q.w);
        }

        private static Vector3 Multiply(Vector3 a, Vector3 b)
        {
            return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z);
        }

        private static float Divide(float a, float b)
        {
            return b == 0f ? 0f : a / b;
        }
    }
}
