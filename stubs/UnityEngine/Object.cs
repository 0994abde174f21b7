// Stands in for the Unity engine so that the scripts in src/ run here: objects, copies and removal.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        private string _name = string.Empty;
        internal bool _destroyed;

        public virtual string name
        {
            // Reading the name of a destroyed object still works here, whereas Unity throws a
            // MissingReferenceException.
            get { return _name; }
            set { _name = value; }
        }

        private static bool IsNull(Object o)
        {
            return ReferenceEquals(o, null) || o._destroyed;
        }

        /// <summary>
        /// A destroyed object equals null, as in the engine.
        /// </summary>
        public static bool operator ==(Object a, Object b)
        {
            if (IsNull(a) || IsNull(b))
            {
                return IsNull(a) && IsNull(b);
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public static implicit operator bool(Object o) { return !IsNull(o); }
        /// <summary>
        /// Equals here compares references only, so a destroyed object does not equal null through
        /// it. In Unity it does, just as through ==.
        /// </summary>
        public override bool Equals(object other) { return ReferenceEquals(this, other); }
        public override int GetHashCode() { return base.GetHashCode(); }

        public static Object Instantiate(Object original)
        {
            return Clone(original, null);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            return Clone(original, t =>
            {
                t.position = position;
                t.rotation = rotation;
            });
        }

        /// <summary>
        /// Takes effect at the end of the frame, with the children of a GameObject.
        /// </summary>
        public static void Destroy(Object obj)
        {
            if (obj)
            {
                Engine.DestroyLater(obj);
            }
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            foreach (T found in Engine.FindLive<T>())
            {
                return found;
            }
            return null;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return new List<T>(Engine.FindLive<T>()).ToArray();
        }

        /// <summary>
        /// Copies the hierarchy with new components of the same types whose serialized fields are
        /// copied; references inside the hierarchy point at the copies. Awake runs on the copies.
        /// </summary>
        private static Object Clone(Object original, Action<Transform> place)
        {
            // A null original throws a NullReferenceException here, where Unity throws an
            // ArgumentException. Any Object that is neither a GameObject nor a Component throws an
            // InvalidCastException here, where Unity copies it.
            GameObject source = original as GameObject ?? ((Component)original).gameObject;
            var map = new Dictionary<object, object>();
            GameObject copy = CloneObject(source, map);
            foreach (KeyValuePair<object, object> pair in new List<KeyValuePair<object, object>>(map))
            {
                if (pair.Key is Component)
                {
                    CopyFields(pair.Key, pair.Value, pair.Key.GetType(), map);
                }
            }
            copy.name = source.name + "(Clone)";
            if (place != null)
            {
                place(copy.transform);
            }
            Engine.Activated(copy);
            return (Object)map[original];
        }

        private static GameObject CloneObject(GameObject source, Dictionary<object, object> map)
        {
            var copy = new GameObject { name = source.name, tag = source.tag, layer = source.layer };
            copy._activeSelf = source._activeSelf;
            map[source] = copy;
            map[source.transform] = copy.transform;
            copy.transform.localPosition = source.transform.localPosition;
            copy.transform.localRotation = source.transform.localRotation;
            copy.transform.localScale = source.transform.localScale;
            foreach (Component component in source._components)
            {
                if (!(component is Transform))
                {
                    map[component] = copy.Attach((Component)Activator.CreateInstance(component.GetType(), true));
                }
            }
            foreach (Transform child in source.transform._children)
            {
                CloneObject(child.gameObject, map).transform.SetParent(copy.transform, false);
            }
            return copy;
        }

        internal static bool IsSerialized(FieldInfo field)
        {
            return !field.IsStatic && !field.IsInitOnly
                   && (field.IsPublic || field.IsDefined(typeof(SerializeField), false))
                   && !typeof(Delegate).IsAssignableFrom(field.FieldType);
        }

        private static void CopyFields(object from, object to, Type type, Dictionary<object, object> map)
        {
            for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
            {
                foreach (FieldInfo field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    object value;
                    if (IsSerialized(field) && TryCopyValue(field.GetValue(from), map, out value))
                    {
                        field.SetValue(to, value);
                    }
                }
            }
        }

        /// <summary>
        /// Values, arrays, lists and [Serializable] class instances are copied; other objects are
        /// not serialized and keep the new component's initial value.
        /// </summary>
        private static bool TryCopyValue(object value, Dictionary<object, object> map, out object copy)
        {
            copy = value;
            if (value == null || value is string || value.GetType().IsValueType)
            {
                return true;
            }
            if (value is Object)
            {
                object mapped;
                if (map.TryGetValue(value, out mapped))
                {
                    copy = mapped;
                }
                return true;
            }
            Type type = value.GetType();
            if (value is Array)
            {
                var array = (Array)value;
                var newArray = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    object item;
                    TryCopyValue(array.GetValue(i), map, out item);
                    newArray.SetValue(item, i);
                }
                copy = newArray;
                return true;
            }
            if (value is IList && type.IsGenericType)
            {
                var list = (IList)Activator.CreateInstance(type);
                foreach (object element in (IList)value)
                {
                    object item;
                    TryCopyValue(element, map, out item);
                    list.Add(item);
                }
                copy = list;
                return true;
            }
            if (type.IsDefined(typeof(SerializableAttribute), false))
            {
                copy = Activator.CreateInstance(type, true);
                CopyFields(value, copy, type, map);
                return true;
            }
            return false;
        }
    }
}
