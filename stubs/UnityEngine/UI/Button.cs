// Stand-in for Unity UI's Button: onClick, target image, interactable and selection (no input handling).
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    public class Button : MonoBehaviour
    {
        [Serializable]
        public class ButtonClickedEvent : UnityEvent
        {
        }

        [SerializeField] private ButtonClickedEvent m_OnClick = new ButtonClickedEvent();
        [SerializeField] private Image m_TargetGraphic;
        [SerializeField] private bool m_Interactable = true;

        public ButtonClickedEvent onClick
        {
            get { return m_OnClick; }
            set { m_OnClick = value; }
        }

        /// <summary>The target graphic; null unless assigned, as at runtime in Unity.</summary>
        public Image image
        {
            get { return m_TargetGraphic; }
            set { m_TargetGraphic = value; }
        }

        public bool interactable
        {
            get { return m_Interactable; }
            set { m_Interactable = value; }
        }

        public void Select()
        {
            var eventSystem = EventSystem.current;
            if (eventSystem != null)
            {
                // Only records the object; Unity selects through SetSelectedGameObject, which also
                // sends deselect and select events.
                eventSystem.selected = gameObject;
            }
        }

        internal override string Describe()
        {
            return "button";
        }
    }
}
