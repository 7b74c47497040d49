// Stand-in for Unity's Object: a name, Unity's null for destroyed objects, Instantiate, Destroy and DontDestroyOnLoad.
using System;

namespace UnityEngine
{
    public class Object
    {
        private string _name = "";

        /// <summary>Set once the object is really destroyed (end of frame); it then compares equal to null.</summary>
        internal bool destroyed;

        public string name
        {
            get { return GetName(); }
            set { SetName(value); }
        }

        internal virtual string GetName()
        {
            return _name;
        }

        internal virtual void SetName(string value)
        {
            _name = value ?? "";
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            return (T)Serializer.Instantiate(original, null, null);
        }

        /// <summary>The copy is placed under parent with the original's local position, rotation and scale.</summary>
        public static T Instantiate<T>(T original, Transform parent) where T : Object
        {
            return (T)Serializer.Instantiate(original, parent, null);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            return (T)Serializer.Instantiate(original, null, (position, rotation));
        }

        /// <summary>Destroys at the end of the frame, or once t seconds of scaled time have passed.</summary>
        public static void Destroy(Object obj, float t = 0f)
        {
            Engine.Destroy(obj, t);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            Engine.DontDestroyOnLoad(target);
        }

        internal Object ShallowCopy()
        {
            return (Object)MemberwiseClone();
        }

        public static bool operator ==(Object x, Object y)
        {
            bool xNull = x is null || x.destroyed;
            bool yNull = y is null || y.destroyed;
            if (x is null || y is null)
            {
                return xNull && yNull;
            }
            return ReferenceEquals(x, y);
        }

        public static bool operator !=(Object x, Object y)
        {
            return !(x == y);
        }

        public static implicit operator bool(Object exists)
        {
            return exists is not null && !exists.destroyed;
        }

        public override bool Equals(object other)
        {
            if (other is Object o)
            {
                return this == o;
            }
            return other == null && destroyed;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }
    }
}
