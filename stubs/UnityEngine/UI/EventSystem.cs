// Stand-in for Unity's EventSystem: the current one and a pointer query (no UI raycasting here).
namespace UnityEngine.EventSystems
{
    public class EventSystem : MonoBehaviour
    {
        /// <summary>The last enabled event system, null when none is enabled.</summary>
        public static EventSystem current { get; private set; }

        /// <summary>The object last selected through Button.Select.</summary>
        internal GameObject selected;

        /// <summary>The stand-in has no UI raycasting, so the pointer is never over UI.</summary>
        public bool IsPointerOverGameObject()
        {
            return false;
        }

        internal static void ResetState()
        {
            current = null;
        }

        private void OnEnable()
        {
            current = this;
        }

        private void OnDisable()
        {
            if (ReferenceEquals(current, this))
            {
                current = null;
            }
        }
    }
}
