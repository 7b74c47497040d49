// Stand-in for Unity's Component: something attached to a GameObject, with the component queries.
using System;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject owner;

        public GameObject gameObject
        {
            get { return owner; }
        }

        public Transform transform
        {
            get { return owner.transform; }
        }

        public string tag
        {
            get { return owner.tag; }
            // Any string is taken as a tag here; Unity throws when the tag is not defined in the
            // project.
            set { owner.tag = value; }
        }

        internal override string GetName()
        {
            return owner != null ? owner.name : base.GetName();
        }

        internal override void SetName(string value)
        {
            if (owner != null)
            {
                owner.name = value;
            }
            else
            {
                base.SetName(value);
            }
        }

        public T GetComponent<T>()
        {
            return owner.GetComponent<T>();
        }

        public Component GetComponent(Type type)
        {
            return owner.GetComponent(type);
        }

        public bool TryGetComponent<T>(out T component)
        {
            return owner.TryGetComponent(out component);
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return owner.GetComponentInChildren<T>(includeInactive);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return owner.GetComponentsInChildren<T>(includeInactive);
        }

        public bool CompareTag(string tag)
        {
            return owner.CompareTag(tag);
        }

        /// <summary>One line for the host's screen dump, or null when the component shows nothing.</summary>
        internal virtual string Describe()
        {
            return null;
        }
    }
}
