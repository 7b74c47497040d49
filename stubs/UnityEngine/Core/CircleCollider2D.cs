// Stand-in for Unity's CircleCollider2D: a circle whose world radius is radius times the largest lossy scale of x and y.
using System;

namespace UnityEngine
{
    public sealed class CircleCollider2D : Collider2D
    {
        [SerializeField] private float m_Radius = 0.5f;

        public float radius
        {
            get { return m_Radius; }
            set { m_Radius = value; }
        }

        internal Vector2 WorldCenter
        {
            get { return transform.LocalToWorld(offset); }
        }

        internal float WorldRadius
        {
            get
            {
                var scale = transform.lossyScale;
                return m_Radius * Math.Max(Math.Abs(scale.x), Math.Abs(scale.y));
            }
        }
    }
}
