// Stands in for the Unity engine so that the scripts in src/ run here: game objects and their components.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> _components = new List<Component>();
        internal bool _activeSelf = true;
        internal bool _isAsset;
        private readonly Transform _transform;

        public GameObject()
        {
            _transform = (Transform)Attach(new Transform());
            tag = "Untagged";
            Engine.Objects.Add(this);
        }

        public string tag { get; set; }
        public int layer { get; set; }
        public Transform transform { get { return _transform; } }
        public bool activeSelf { get { return _activeSelf; } }

        public bool activeInHierarchy
        {
            get
            {
                Transform parent = _transform._parent;
                return _activeSelf && (ReferenceEquals(parent, null) || parent.gameObject.activeInHierarchy);
            }
        }

        public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
        public Collider collider { get { return GetComponent<Collider>(); } }
        public Animation animation { get { return GetComponent<Animation>(); } }

        internal Component Attach(Component component)
        {
            component._gameObject = this;
            _components.Add(component);
            return component;
        }

        /// <summary>
        /// Awake runs at once when the object is active.
        /// </summary>
        public T AddComponent<T>() where T : Component
        {
            var component = (T)Attach(Activator.CreateInstance<T>());
            Engine.Activated(this);
            return component;
        }

        public T GetComponent<T>() where T : Component
        {
            return (T)GetComponent(typeof(T));
        }

        internal Component GetComponent(Type type)
        {
            foreach (Component component in _components)
            {
                if (type.IsInstanceOfType(component) && !component._destroyed)
                {
                    return component;
                }
            }
            return null;
        }

        public T[] GetComponents<T>() where T : Component
        {
            var found = new List<T>();
            foreach (Component component in _components)
            {
                if (component is T && !component._destroyed)
                {
                    found.Add((T)component);
                }
            }
            return found.ToArray();
        }

        /// <summary>
        /// Depth first from this object; inactive objects and their children are skipped.
        /// </summary>
        internal void CollectInChildren<T>(List<T> found) where T : Component
        {
            if (!activeInHierarchy)
            {
                return;
            }
            found.AddRange(GetComponents<T>());
            foreach (Transform child in _transform._children)
            {
                child.gameObject.CollectInChildren(found);
            }
        }

        public void SetActive(bool value)
        {
            if (_activeSelf == value)
            {
                return;
            }
            _activeSelf = value;
            if (value)
            {
                Engine.Activated(this);
            }
            else
            {
                Engine.Deactivated();
            }
        }

        public static GameObject FindGameObjectWithTag(string tag)
        {
            GameObject[] found = FindGameObjectsWithTag(tag);
            return found.Length > 0 ? found[0] : null;
        }

        /// <summary>
        /// A tag that is not defined gives an empty array here, and null from
        /// FindGameObjectWithTag, unlike Unity, which throws.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            var found = new List<GameObject>();
            foreach (GameObject go in Engine.FindLive<GameObject>())
            {
                if (go.tag == tag)
                {
                    found.Add(go);
                }
            }
            return found.ToArray();
        }
    }
}
