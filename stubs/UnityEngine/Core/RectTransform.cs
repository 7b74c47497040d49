// Stand-in for Unity's RectTransform: a Transform with a size; the anchored position is the local x/y.
namespace UnityEngine
{
    public sealed class RectTransform : Transform
    {
        private Vector2 _sizeDelta = new Vector2(100f, 100f);

        /// <summary>The stand-in has no anchors: the anchored position is the local position's x and y.</summary>
        public Vector2 anchoredPosition
        {
            get { return new Vector2(localPosition.x, localPosition.y); }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        /// <summary>The rectangle's size (with no anchors this is the whole size).</summary>
        public Vector2 sizeDelta
        {
            get { return _sizeDelta; }
            set { _sizeDelta = value; }
        }

        /// <summary>The rectangle around the pivot, which sits at its centre.</summary>
        public Rect rect
        {
            get { return new Rect(-_sizeDelta.x * 0.5f, -_sizeDelta.y * 0.5f, _sizeDelta.x, _sizeDelta.y); }
        }
    }
}
