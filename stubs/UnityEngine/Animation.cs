// Stands in for the Unity engine so that the scripts in src/ run here: legacy clips with their timing and curves, and the animator's flags.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    /// <summary>
    /// A straight line between two keys, held at the nearer key outside them.
    /// </summary>
    public sealed class AnimationCurve
    {
        private float _timeStart;
        private float _valueStart;
        private float _timeEnd;
        private float _valueEnd;

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            return new AnimationCurve { _timeStart = timeStart, _valueStart = valueStart, _timeEnd = timeEnd, _valueEnd = valueEnd };
        }

        public float Evaluate(float time)
        {
            return _timeEnd > _timeStart ? Mathf.Lerp(_valueStart, _valueEnd, (time - _timeStart) / (_timeEnd - _timeStart)) : _valueEnd;
        }
    }

    /// <summary>
    /// A clip with a name, a length and the curves that drive float fields.
    /// </summary>
    public sealed class AnimationClip : Object
    {
        private readonly List<CurveBinding> _curves = new List<CurveBinding>();

        /// <summary>
        /// Seconds; the host sets it.
        /// </summary>
        public float length { get; set; }

        /// <summary>
        /// The curve drives the float field propertyName of the component of this type on the object
        /// at relativePath under the animated one ("" is that object itself).
        /// </summary>
        public void SetCurve(string relativePath, Type type, string propertyName, AnimationCurve curve)
        {
            _curves.Add(new CurveBinding { Path = relativePath, Type = type, Property = propertyName, Curve = curve });
        }

        /// <summary>
        /// Writes every curve, evaluated at the time, to its field under the animated object.
        /// </summary>
        internal void Sample(Transform animated, float time)
        {
            foreach (CurveBinding binding in _curves)
            {
                Transform target = binding.Path.Length == 0 ? animated : animated.Find(binding.Path);
                Component component = target == null ? null : target.gameObject.GetComponent(binding.Type);
                if (component != null)
                {
                    component.Set(binding.Property, binding.Curve.Evaluate(time));
                }
            }
        }

        private sealed class CurveBinding
        {
            public string Path;
            public Type Type;
            public string Property;
            public AnimationCurve Curve;
        }
    }

    public enum AnimationCullingType
    {
        AlwaysAnimate = 0,
    }

    public sealed class AnimationState
    {
        internal readonly AnimationClip Clip;
        internal readonly string Name;
        internal bool Playing;

        internal AnimationState(AnimationClip clip, string name)
        {
            Clip = clip;
            Name = name;
            speed = 1f;
        }

        public float speed { get; set; }
        public float time { get; set; }
        public float length { get { return Clip.length; } }

        public float normalizedTime
        {
            get { return length > 0f ? time / length : 0f; }
            set { time = value * length; }
        }
    }

    /// <summary>
    /// Legacy animation: a playing state's time advances by its speed each frame, and its clip's
    /// curves are written at that time, until it leaves the clip; it then writes the values at the
    /// end it left by, stops and rewinds to the start.
    /// </summary>
    public sealed class Animation : Behaviour, IEnumerable
    {
        [SerializeField]
        private List<AnimationClip> _clips = new List<AnimationClip>();
        [SerializeField]
        private List<string> _names = new List<string>();
        [SerializeField]
        private AnimationClip _clip;
        [SerializeField]
        private bool _playAutomatically = true;
        [SerializeField]
        private AnimationCullingType _cullingType;
        private List<AnimationState> _states;

        public AnimationClip clip
        {
            get { return _clip; }
            set { _clip = value; }
        }

        public bool playAutomatically
        {
            get { return _playAutomatically; }
            set { _playAutomatically = value; }
        }

        public AnimationCullingType cullingType
        {
            get { return _cullingType; }
            set { _cullingType = value; }
        }

        public void AddClip(AnimationClip clip, string newName)
        {
            _clips.Add(clip);
            _names.Add(newName);
            if (_states != null)
            {
                _states.Add(new AnimationState(clip, newName));
            }
        }

        internal override void OnAwake()
        {
            if (_playAutomatically && _clip != null)
            {
                Play(_clip.name);
            }
        }

        private List<AnimationState> States
        {
            get
            {
                if (_states == null)
                {
                    _states = new List<AnimationState>();
                    for (int i = 0; i < _clips.Count; i++)
                    {
                        _states.Add(new AnimationState(_clips[i], _names[i]));
                    }
                }
                return _states;
            }
        }

        public AnimationState this[string stateName]
        {
            get { return States.Find(s => s.Name == stateName); }
        }

        public IEnumerator GetEnumerator()
        {
            return States.GetEnumerator();
        }

        /// <summary>
        /// Plays the state from its current time and stops the others.
        /// </summary>
        public bool Play(string animationName)
        {
            AnimationState played = this[animationName];
            foreach (AnimationState state in States)
            {
                state.Playing = state == played;
            }
            return played != null;
        }

        internal static void StepAll(float dt)
        {
            foreach (Animation animation in Engine.FindLive<Animation>())
            {
                if (!animation.enabled)
                {
                    continue;
                }
                foreach (AnimationState state in animation.States)
                {
                    if (state.Playing)
                    {
                        state.time += state.speed * dt;
                        state.Playing = state.time >= 0f && state.time <= state.length;
                        state.Clip.Sample(animation.transform, Mathf.Clamp(state.time, 0f, state.length));
                        if (!state.Playing)
                        {
                            state.time = 0f;
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Holds the bool parameters that the scripts set and read.
    /// </summary>
    public sealed class Animator : Behaviour
    {
        private readonly Dictionary<string, bool> _bools = new Dictionary<string, bool>();

        public bool GetBool(string parameterName)
        {
            bool value;
            return _bools.TryGetValue(parameterName, out value) && value;
        }

        public void SetBool(string parameterName, bool value)
        {
            _bools[parameterName] = value;
        }
    }
}
