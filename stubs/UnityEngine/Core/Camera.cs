// Stand-in for Unity's Camera: an orthographic view looking down +z; its rotation is ignored.
namespace UnityEngine
{
    public sealed class Camera : Behaviour
    {
        [SerializeField] private bool m_Orthographic = true;
        [SerializeField] private float m_OrthographicSize = 5f;
        [SerializeField] private int m_PixelWidth = 1920;
        [SerializeField] private int m_PixelHeight = 1080;

        /// <summary>The stand-in only projects orthographically, whatever this says.</summary>
        public bool orthographic
        {
            get { return m_Orthographic; }
            set { m_Orthographic = value; }
        }

        /// <summary>Half the view's height in world units.</summary>
        public float orthographicSize
        {
            get { return m_OrthographicSize; }
            set { m_OrthographicSize = value; }
        }

        /// <summary>Settable here (the host's screen size); read-only in Unity.</summary>
        public int pixelWidth
        {
            get { return m_PixelWidth; }
            set { m_PixelWidth = value; }
        }

        /// <summary>Settable here (the host's screen size); read-only in Unity.</summary>
        public int pixelHeight
        {
            get { return m_PixelHeight; }
            set { m_PixelHeight = value; }
        }

        public float aspect
        {
            get { return (float)m_PixelWidth / m_PixelHeight; }
        }

        /// <summary>The first enabled camera on an active scene object tagged "MainCamera".</summary>
        public static Camera main
        {
            get
            {
                foreach (var b in Engine.behaviours)
                {
                    if (b is Camera camera && !camera.destroyed && camera.enabledField &&
                        Engine.IsLiveActive(camera.gameObject) && camera.CompareTag("MainCamera"))
                    {
                        return camera;
                    }
                }
                return null;
            }
        }

        /// <summary>x and y from 0 to 1 across the view; z is the distance in front of the camera.</summary>
        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            var eye = transform.position;
            float halfHeight = m_OrthographicSize;
            float halfWidth = halfHeight * aspect;
            return new Vector3(
                (position.x - eye.x) / (2f * halfWidth) + 0.5f,
                (position.y - eye.y) / (2f * halfHeight) + 0.5f,
                position.z - eye.z);
        }

        /// <summary>Pixels to world; the input's z is the distance in front of the camera.</summary>
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            var eye = transform.position;
            float halfHeight = m_OrthographicSize;
            float halfWidth = halfHeight * aspect;
            return new Vector3(
                eye.x + (position.x / m_PixelWidth - 0.5f) * 2f * halfWidth,
                eye.y + (position.y / m_PixelHeight - 0.5f) * 2f * halfHeight,
                eye.z + position.z);
        }
    }
}
