// Stand-in for Unity's Collider2D: the shape's common part (trigger flag and offset).
namespace UnityEngine
{
    public abstract class Collider2D : Behaviour
    {
        [SerializeField] private bool m_IsTrigger;
        [SerializeField] private Vector2 m_Offset;

        public bool isTrigger
        {
            get { return m_IsTrigger; }
            set { m_IsTrigger = value; }
        }

        /// <summary>The shape's centre in the object's local space.</summary>
        public Vector2 offset
        {
            get { return m_Offset; }
            set { m_Offset = value; }
        }
    }
}
