// Stand-in for Unity's AnimationCurve and Keyframe: keys joined by cubic Hermite segments.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct Keyframe
    {
        public Keyframe(float time, float value)
            : this(time, value, 0f, 0f)
        {
        }

        public Keyframe(float time, float value, float inTangent, float outTangent)
        {
            this.time = time;
            this.value = value;
            this.inTangent = inTangent;
            this.outTangent = outTangent;
        }

        public float time { get; set; }
        public float value { get; set; }
        public float inTangent { get; set; }
        public float outTangent { get; set; }
    }

    [Serializable]
    public class AnimationCurve
    {
        private Keyframe[] _keys;

        public AnimationCurve(params Keyframe[] keys)
        {
            this.keys = keys;
        }

        public AnimationCurve()
            : this(Array.Empty<Keyframe>())
        {
        }

        /// <summary>A copy of the keys, sorted by time.</summary>
        public Keyframe[] keys
        {
            get => (Keyframe[])_keys.Clone();
            set
            {
                _keys = value != null ? (Keyframe[])value.Clone() : Array.Empty<Keyframe>();
                Array.Sort(_keys, (a, b) => a.time.CompareTo(b.time));
            }
        }

        public int length => _keys.Length;

        /// <summary>A straight line from (timeStart, valueStart) to (timeEnd, valueEnd).</summary>
        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            if (timeStart == timeEnd)
            {
                return new AnimationCurve(new Keyframe(timeStart, valueStart));
            }
            float slope = (valueEnd - valueStart) / (timeEnd - timeStart);
            return new AnimationCurve(
                new Keyframe(timeStart, valueStart, 0f, slope),
                new Keyframe(timeEnd, valueEnd, slope, 0f));
        }

        /// <summary>The curve's value at time; held at the end values outside the keys, 0 with no keys.</summary>
        public float Evaluate(float time)
        {
            if (_keys.Length == 0)
            {
                return 0f;
            }
            // Times before the first key give the first key's value, and times after the last key
            // give the last key's value. This stub has no wrap modes. Unity holds the end values
            // only under its default clamp wrap modes, and it can also loop or ping-pong the
            // curve.
            if (time <= _keys[0].time)
            {
                return _keys[0].value;
            }
            int last = _keys.Length - 1;
            if (time >= _keys[last].time)
            {
                return _keys[last].value;
            }

            int i = 0;
            while (time >= _keys[i + 1].time)
            {
                i++;
            }
            var k0 = _keys[i];
            var k1 = _keys[i + 1];
            if (float.IsInfinity(k0.outTangent) || float.IsInfinity(k1.inTangent))
            {
                // An infinite tangent is a step: the value holds until the next key.
                return k0.value;
            }

            float dt = k1.time - k0.time;
            float s = (time - k0.time) / dt;
            float s2 = s * s;
            float s3 = s2 * s;
            float h00 = 2f * s3 - 3f * s2 + 1f;
            float h10 = s3 - 2f * s2 + s;
            float h01 = -2f * s3 + 3f * s2;
            float h11 = s3 - s2;
            return h00 * k0.value + h10 * dt * k0.outTangent + h01 * k1.value + h11 * dt * k1.inTangent;
        }
    }
}
