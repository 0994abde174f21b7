// Stands in for the Unity engine so that the scripts in src/ run here: components, behaviours, scripts and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
    public class Component : Object
    {
        internal GameObject _gameObject;
        internal bool _awoken;

        public GameObject gameObject { get { return _gameObject; } }
        public Transform transform { get { return _gameObject.transform; } }
        public Rigidbody rigidbody { get { return _gameObject.rigidbody; } }
        public Collider collider { get { return _gameObject.collider; } }
        public Animation animation { get { return _gameObject.animation; } }

        public string tag
        {
            get { return _gameObject.tag; }
            set { _gameObject.tag = value; }
        }

        public override string name
        {
            get { return _gameObject.name; }
            set { _gameObject.name = value; }
        }

        public T GetComponent<T>() where T : Component { return _gameObject.GetComponent<T>(); }
        public T[] GetComponents<T>() where T : Component { return _gameObject.GetComponents<T>(); }

        public T GetComponentInChildren<T>() where T : Component
        {
            T[] found = GetComponentsInChildren<T>();
            return found.Length > 0 ? found[0] : null;
        }

        /// <summary>
        /// Inactive objects are skipped with their children.
        /// </summary>
        public T[] GetComponentsInChildren<T>() where T : Component
        {
            var found = new List<T>();
            _gameObject.CollectInChildren(found);
            return found.ToArray();
        }

        /// <summary>
        /// Runs when the component first wakes on an active object in the scene.
        /// </summary>
        internal virtual void OnAwake()
        {
        }
    }

    public class Behaviour : Component
    {
        [SerializeField]
        private bool _enabled = true;

        public bool enabled
        {
            get { return _enabled; }
            // Setting enabled here only stores the flag, unlike Unity, which also calls OnEnable
            // or OnDisable when the value changes.
            set { _enabled = value; }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        private static readonly Dictionary<string, MethodInfo> _messages = new Dictionary<string, MethodInfo>();
        internal bool _started;

        /// <summary>
        /// Runs the routine at once up to its first yield.
        /// </summary>
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            var coroutine = new Coroutine(this, routine);
            Engine.Coroutines.Add(coroutine);
            coroutine.Advance();
            return coroutine;
        }

        public void StopAllCoroutines()
        {
            foreach (Coroutine coroutine in Engine.Coroutines)
            {
                if (coroutine.Owner == this)
                {
                    coroutine.Done = true;
                }
            }
        }

        /// <summary>
        /// Sends a message by name, found on this class or a base class, private ones too. An
        /// exception is written as an error line.
        /// </summary>
        internal void Send(string message, params object[] args)
        {
            MethodInfo method = FindMessage(GetType(), message, args.Length);
            if (method == null)
            {
                return;
            }
            object result;
            try
            {
                result = method.Invoke(this, args);
            }
            catch (TargetInvocationException e)
            {
                Engine.LogException(e.InnerException, this, message);
                return;
            }
            var routine = result as IEnumerator;
            if (routine != null)
            {
                StartCoroutine(routine);
            }
        }

        private static MethodInfo FindMessage(Type type, string message, int argCount)
        {
            string key = type.FullName + ":" + message;
            MethodInfo found;
            if (_messages.TryGetValue(key, out found))
            {
                return found;
            }
            for (Type t = type; found == null && t != typeof(MonoBehaviour); t = t.BaseType)
            {
                foreach (MethodInfo method in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (method.Name == message && method.GetParameters().Length == argCount)
                    {
                        found = method;
                        break;
                    }
                }
            }
            _messages[key] = found;
            return found;
        }
    }

    public class YieldInstruction
    {
    }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal readonly float Seconds;

        public WaitForSeconds(float seconds)
        {
            Seconds = seconds;
        }
    }

    public sealed class WaitForEndOfFrame : YieldInstruction
    {
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal readonly MonoBehaviour Owner;
        private readonly IEnumerator _routine;
        internal bool Done;
        private int _frame;
        private double _resumeAt;
        private bool _atEndOfFrame;

        internal Coroutine(MonoBehaviour owner, IEnumerator routine)
        {
            Owner = owner;
            _routine = routine;
        }

        /// <summary>
        /// Whether the routine may go on now: a later frame for null, game time for
        /// WaitForSeconds, the end-of-frame pass for WaitForEndOfFrame.
        /// </summary>
        internal bool IsReady(bool endOfFrame)
        {
            if (_atEndOfFrame)
            {
                return endOfFrame;
            }
            return !endOfFrame && Engine.FrameCount > _frame && Engine.Now >= _resumeAt - 1e-6;
        }

        internal void Advance()
        {
            try
            {
                if (Done || !_routine.MoveNext())
                {
                    Done = true;
                    return;
                }
            }
            catch (Exception e)
            {
                Done = true;
                Engine.LogException(e, Owner, "coroutine");
                return;
            }
            object current = _routine.Current;
            _frame = Engine.FrameCount;
            _atEndOfFrame = current is WaitForEndOfFrame;
            var wait = current as WaitForSeconds;
            _resumeAt = Engine.Now + (wait != null ? wait.Seconds : 0f);
        }
    }
}
