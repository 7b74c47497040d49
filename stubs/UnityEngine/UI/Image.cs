// Stand-in for Unity UI's Image: sprite, colour and fill amount.
using System.Globalization;

namespace UnityEngine.UI
{
    public class Image : MonoBehaviour
    {
        [SerializeField] private Sprite m_Sprite;
        [SerializeField] private Color m_Color = Color.white;
        [SerializeField] private float m_FillAmount = 1f;

        public Sprite sprite
        {
            get { return m_Sprite; }
            set { m_Sprite = value; }
        }

        public Color color
        {
            get { return m_Color; }
            set { m_Color = value; }
        }

        public float fillAmount
        {
            get { return m_FillAmount; }
            set { m_FillAmount = Mathf.Clamp01(value); }
        }

        internal override string Describe()
        {
            return string.Format(CultureInfo.InvariantCulture, "image fill {0:0.00} color ({1:0.00}, {2:0.00}, {3:0.00}, {4:0.00})",
                m_FillAmount, m_Color.r, m_Color.g, m_Color.b, m_Color.a);
        }
    }
}
