// Stand-in for Unity's GameObject: name, tag, layer, active state, components and the scene queries.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfField = true;

        // Set on the root made by EngineHost.CreateAsset: it and everything under it is an asset.
        internal bool assetRoot;

        // Set on a root by DontDestroyOnLoad.
        internal bool keepOnLoad;

        private Transform _transform;

        public GameObject()
            : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            _transform = new Transform();
            _transform.owner = this;
            components.Add(_transform);
            Engine.objects.Add(this);
        }

        public Transform transform
        {
            get { return _transform; }
        }

        public string tag { get; set; } = "Untagged";

        /// <summary>
        /// Any int is kept here, unlike Unity, which logs an error for a layer outside 0 to 31.
        /// </summary>
        public int layer { get; set; }

        public bool activeSelf
        {
            get { return activeSelfField; }
        }

        public bool activeInHierarchy
        {
            get
            {
                var parent = _transform.parent;
                return activeSelfField && (parent == null || parent.gameObject.activeInHierarchy);
            }
        }

        /// <summary>True for an asset (made by EngineHost.CreateAsset) and everything parented under it.</summary>
        internal bool IsAsset
        {
            get { return _transform.root.gameObject.assetRoot; }
        }

        public void SetActive(bool value)
        {
            if (activeSelfField == value)
            {
                return;
            }
            activeSelfField = value;
            Engine.RefreshTree(this);
        }

        public bool CompareTag(string tag)
        {
            return this.tag == tag;
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        /// <summary>Adds the missing [RequireComponent] types first; on a live active object Awake and OnEnable run at once.</summary>
        public Component AddComponent(Type componentType)
        {
            foreach (RequireComponent require in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (var required in new[] { require.m_Type0, require.m_Type1, require.m_Type2 })
                {
                    // An abstract requirement (such as Collider2D) cannot be added, so it is left to the caller.
                    if (required != null && !required.IsAbstract && GetComponent(required) == null)
                    {
                        AddComponent(required);
                    }
                }
            }

            var component = AddComponentRaw(componentType);
            Serializer.FillNulls(component);
            if (component is Behaviour behaviour)
            {
                Engine.Refresh(behaviour);
            }
            return component;
        }

        /// <summary>Creates and attaches the component with its constructor defaults; no messages, no filling.</summary>
        internal Component AddComponentRaw(Type componentType)
        {
            if (!typeof(Component).IsAssignableFrom(componentType) || componentType.IsAbstract)
            {
                throw new ArgumentException("Cannot add " + componentType + " as a component.");
            }
            if (componentType == typeof(Transform))
            {
                return _transform;
            }
            if (componentType == typeof(RectTransform))
            {
                return _transform as RectTransform ?? SwapToRectTransform();
            }

            var component = (Component)Activator.CreateInstance(componentType, true);
            component.owner = this;
            components.Add(component);
            Engine.Register(component);
            return component;
        }

        private RectTransform SwapToRectTransform()
        {
            var rect = new RectTransform();
            rect.owner = this;
            rect.TakeOver(_transform);
            _transform.destroyed = true;
            components[components.IndexOf(_transform)] = rect;
            _transform = rect;
            return rect;
        }

        public T GetComponent<T>()
        {
            foreach (var component in components)
            {
                if (component is T match)
                {
                    return match;
                }
            }
            return default;
        }

        public Component GetComponent(Type type)
        {
            foreach (var component in components)
            {
                if (type.IsInstanceOfType(component))
                {
                    return component;
                }
            }
            return null;
        }

        public bool TryGetComponent<T>(out T component)
        {
            component = GetComponent<T>();
            return component != null;
        }

        /// <summary>This object first, then its children depth first; inactive objects are skipped unless asked.</summary>
        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            foreach (var go in Engine.Tree(this))
            {
                if (includeInactive || go.activeInHierarchy)
                {
                    var found = go.GetComponent<T>();
                    if (found != null)
                    {
                        return found;
                    }
                }
            }
            return default;
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var result = new List<T>();
            foreach (var go in Engine.Tree(this))
            {
                if (includeInactive || go.activeInHierarchy)
                {
                    foreach (var component in go.components)
                    {
                        if (component is T match)
                        {
                            result.Add(match);
                        }
                    }
                }
            }
            return result.ToArray();
        }

        /// <summary>The first active scene object with this name (assets are not searched).</summary>
        public static GameObject Find(string name)
        {
            foreach (var go in Engine.objects)
            {
                // Only whole names are compared here, unlike Unity, where a name containing '/' is
                // followed down the hierarchy like a path.
                if (go.name == name && Engine.IsLiveActive(go))
                {
                    return go;
                }
            }
            return null;
        }

        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            var result = new List<GameObject>();
            foreach (var go in Engine.objects)
            {
                // A tag that is not defined gives an empty array in this stub, unlike Unity, which
                // throws for a tag missing from its tag list.
                if (go.tag == tag && Engine.IsLiveActive(go))
                {
                    result.Add(go);
                }
            }
            return result.ToArray();
        }
    }
}
