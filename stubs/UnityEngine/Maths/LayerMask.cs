// Stand-in for Unity's LayerMask: a plain bit mask of layers, convertible to and from int.
using System;

namespace UnityEngine
{
    [Serializable]
    public struct LayerMask
    {
        private int _mask;

        public int value
        {
            get => _mask;
            set => _mask = value;
        }

        public static implicit operator int(LayerMask mask) => mask._mask;
        public static implicit operator LayerMask(int intVal) => new LayerMask { _mask = intVal };
    }
}
