// Stand-in for Unity's Gradient, GradientColorKey and GradientAlphaKey: colour and alpha keys blended linearly.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct GradientColorKey
    {
        public Color color;
        public float time;

        public GradientColorKey(Color col, float time)
        {
            color = col;
            this.time = time;
        }
    }

    [Serializable]
    public struct GradientAlphaKey
    {
        public float alpha;
        public float time;

        public GradientAlphaKey(float alpha, float time)
        {
            this.alpha = alpha;
            this.time = time;
        }
    }

    [Serializable]
    public class Gradient
    {
        private GradientColorKey[] _colorKeys = Array.Empty<GradientColorKey>();
        private GradientAlphaKey[] _alphaKeys = Array.Empty<GradientAlphaKey>();

        public void SetKeys(GradientColorKey[] colorKeys, GradientAlphaKey[] alphaKeys)
        {
            _colorKeys = colorKeys != null ? (GradientColorKey[])colorKeys.Clone() : Array.Empty<GradientColorKey>();
            _alphaKeys = alphaKeys != null ? (GradientAlphaKey[])alphaKeys.Clone() : Array.Empty<GradientAlphaKey>();
            Array.Sort(_colorKeys, (a, b) => a.time.CompareTo(b.time));
            Array.Sort(_alphaKeys, (a, b) => a.time.CompareTo(b.time));
        }

        /// <summary>The colour at time; missing colour keys give white, missing alpha keys give 1.</summary>
        public Color Evaluate(float time)
        {
            var c = Color.white;
            int n = _colorKeys.Length;
            if (n > 0)
            {
                if (time <= _colorKeys[0].time)
                {
                    c = _colorKeys[0].color;
                }
                else if (time >= _colorKeys[n - 1].time)
                {
                    c = _colorKeys[n - 1].color;
                }
                else
                {
                    int i = 0;
                    while (time >= _colorKeys[i + 1].time)
                    {
                        i++;
                    }
                    var k0 = _colorKeys[i];
                    var k1 = _colorKeys[i + 1];
                    // This stub always blends colour keys linearly: a time halfway between keys at
                    // 0 and 1 gives their average colour. Unity does this only in its default
                    // Blend mode, and in Fixed mode it holds each key's colour until the next key.
                    c = Color.Lerp(k0.color, k1.color, (time - k0.time) / (k1.time - k0.time));
                }
            }

            float alpha = 1f;
            int m = _alphaKeys.Length;
            if (m > 0)
            {
                if (time <= _alphaKeys[0].time)
                {
                    alpha = _alphaKeys[0].alpha;
                }
                else if (time >= _alphaKeys[m - 1].time)
                {
                    alpha = _alphaKeys[m - 1].alpha;
                }
                else
                {
                    int i = 0;
                    while (time >= _alphaKeys[i + 1].time)
                    {
                        i++;
                    }
                    var k0 = _alphaKeys[i];
                    var k1 = _alphaKeys[i + 1];
                    alpha = Mathf.Lerp(k0.alpha, k1.alpha, (time - k0.time) / (k1.time - k0.time));
                }
            }

            c.a = alpha;
            return c;
        }
    }
}
