// Stand-in for Unity's SpriteRenderer: the sprite and tint an object is drawn with.
namespace UnityEngine
{
    public sealed class SpriteRenderer : Component
    {
        [SerializeField] private Sprite m_Sprite;
        [SerializeField] private Color m_Color = Color.white;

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
    }
}
