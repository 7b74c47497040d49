// Stand-in for Unity's Collision2D: what OnCollisionStay2D receives, naming the other collider.
namespace UnityEngine
{
    public class Collision2D
    {
        internal Collision2D(Collider2D other)
        {
            collider = other;
        }

        /// <summary>The other object's collider.</summary>
        public Collider2D collider { get; }

        public GameObject gameObject
        {
            get { return collider.gameObject; }
        }

        public Transform transform
        {
            get { return collider.transform; }
        }
    }
}
