// Stand-in for Unity's ScriptableObject: asset data; it gets no messages and outlives scene loads.
using System;

namespace UnityEngine
{
    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject
        {
            return (T)CreateInstance(typeof(T));
        }

        public static ScriptableObject CreateInstance(Type type)
        {
            var asset = (ScriptableObject)Activator.CreateInstance(type, true);
            Serializer.FillNulls(asset);
            return asset;
        }
    }
}
