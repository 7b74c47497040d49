// Stand-in for Unity UI's Slider: a value clamped to its range that reports each change.
using System;
using System.Globalization;
using UnityEngine.Events;

namespace UnityEngine.UI
{
    public class Slider : MonoBehaviour
    {
        [Serializable]
        public class SliderEvent : UnityEvent<float>
        {
        }

        [SerializeField] private float m_MinValue = 0f;
        [SerializeField] private float m_MaxValue = 1f;
        [SerializeField] private float m_Value = 0f;
        [SerializeField] private SliderEvent m_OnValueChanged = new SliderEvent();

        public float minValue
        {
            get { return m_MinValue; }
            set { m_MinValue = value; this.value = m_Value; }
        }

        public float maxValue
        {
            get { return m_MaxValue; }
            set { m_MaxValue = value; this.value = m_Value; }
        }

        /// <summary>Clamped to minValue..maxValue; a different value raises onValueChanged.</summary>
        public float value
        {
            get { return m_Value; }
            set
            {
                var clamped = Mathf.Clamp(value, m_MinValue, m_MaxValue);
                if (m_Value == clamped)
                {
                    return;
                }

                m_Value = clamped;
                m_OnValueChanged.Invoke(clamped);
            }
        }

        public SliderEvent onValueChanged
        {
            get { return m_OnValueChanged; }
            set { m_OnValueChanged = value; }
        }

        internal override string Describe()
        {
            return "slider " + m_Value.ToString("0.00", CultureInfo.InvariantCulture);
        }
    }
}
