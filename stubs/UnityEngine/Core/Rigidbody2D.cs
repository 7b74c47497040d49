// Stand-in for Unity's Rigidbody2D: a plain body that moves its transform by its velocity each fixed step.
namespace UnityEngine
{
    public sealed class Rigidbody2D : Component
    {
        [SerializeField] private bool m_Simulated = true;

        // Runtime state, not saved with the object (a copy starts at rest).
        private Vector2 _linearVelocity;

        public Vector2 linearVelocity
        {
            get { return _linearVelocity; }
            set { _linearVelocity = value; }
        }

        /// <summary>A body that is not simulated does not move, and its colliders take no part in physics.</summary>
        public bool simulated
        {
            get { return m_Simulated; }
            set { m_Simulated = value; }
        }

        public Vector2 position
        {
            get { return transform.position; }
            set { transform.position = new Vector3(value.x, value.y, transform.position.z); }
        }
    }
}
