// Stand-in for Unity's Texture2D: only a size, no pixels.
namespace UnityEngine
{
    public sealed class Texture2D : Object
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public int width { get; }

        public int height { get; }
    }
}
