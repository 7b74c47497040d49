// Stand-in for Unity's Quaternion: a plain rotation quaternion with Unity's Euler order (Z, then X, then Y).
using System;

namespace UnityEngine
{
    [Serializable]
    public struct Quaternion
    {
        public float x;
        public float y;
        public float z;
        public float w;

        public Quaternion(float x, float y, float z, float w)
        {
            this.x = x;
            this.y = y;
            this.z = z;
            this.w = w;
        }

        public static Quaternion identity => new Quaternion(0f, 0f, 0f, 1f);

        /// <summary>Rotation by z degrees about Z, then x about X, then y about Y (Unity's order).</summary>
        public static Quaternion Euler(float x, float y, float z)
        {
            const double HalfRad = Math.PI / 360.0;
            var qx = new Quaternion((float)Math.Sin(x * HalfRad), 0f, 0f, (float)Math.Cos(x * HalfRad));
            var qy = new Quaternion(0f, (float)Math.Sin(y * HalfRad), 0f, (float)Math.Cos(y * HalfRad));
            var qz = new Quaternion(0f, 0f, (float)Math.Sin(z * HalfRad), (float)Math.Cos(z * HalfRad));
            return qy * qx * qz;
        }

        /// <summary>Euler angles in degrees, each in 0..360, such that Euler(angles) gives this rotation.</summary>
        public Vector3 eulerAngles
        {
            get
            {
                // Rotation matrix terms needed to undo R = Ry * Rx * Rz.
                float m00 = 1f - 2f * (y * y + z * z);
                float m02 = 2f * (x * z + w * y);
                float m10 = 2f * (x * y + w * z);
                float m11 = 1f - 2f * (x * x + z * z);
                float m12 = 2f * (y * z - w * x);
                float m20 = 2f * (x * z - w * y);
                float m22 = 1f - 2f * (x * x + y * y);

                float sx = Math.Clamp(-m12, -1f, 1f);
                double ax = Math.Asin(sx);
                double ay;
                double az;
                if (Math.Abs(sx) < 0.9999f)
                {
                    ay = Math.Atan2(m02, m22);
                    az = Math.Atan2(m10, m11);
                }
                else
                {
                    // Gimbal lock: Y and Z turn about the same axis, so Z is taken as 0.
                    ay = Math.Atan2(-m20, m00);
                    az = 0.0;
                }
                return new Vector3(Wrap(ax), Wrap(ay), Wrap(az));
            }
            set
            {
                this = Euler(value.x, value.y, value.z);
            }
        }

        public static Quaternion operator *(Quaternion a, Quaternion b)
        {
            return new Quaternion(
                a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
                a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
                a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
                a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
        }

        /// <summary>Rotates the point by this rotation.</summary>
        public static Vector3 operator *(Quaternion q, Vector3 v)
        {
            // v' = v + 2w (u x v) + 2 u x (u x v), with u the vector part.
            float tx = 2f * (q.y * v.z - q.z * v.y);
            float ty = 2f * (q.z * v.x - q.x * v.z);
            float tz = 2f * (q.x * v.y - q.y * v.x);
            return new Vector3(
                v.x + q.w * tx + (q.y * tz - q.z * ty),
                v.y + q.w * ty + (q.z * tx - q.x * tz),
                v.z + q.w * tz + (q.x * ty - q.y * tx));
        }

        private static float Wrap(double radians)
        {
            float deg = (float)(radians * 180.0 / Math.PI) % 360f;
            if (deg < 0f)
            {
                deg += 360f;
            }
            // Also turns -0 into 0 so dumps never print "-0.00" for an unrotated axis.
            return deg >= 360f || deg == 0f ? 0f : deg;
        }
    }
}
