// Stands in for the Unity engine so that the scripts in src/ run here: time, log, input, assets, levels, camera, renderers and attributes.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    public static class Time
    {
        /// <summary>
        /// Seconds of the current frame; the host sets it.
        /// </summary>
        public static float deltaTime { get; set; } = 1f / 60f;
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogError(object message)
        {
            Console.WriteLine("Error: " + message);
        }
    }

    public enum KeyCode
    {
        Space = 32,
    }

    public static class Input
    {
        private static readonly Dictionary<string, float> _axes = new Dictionary<string, float>();
        private static readonly HashSet<string> _pressed = new HashSet<string>();
        private static readonly HashSet<string> _down = new HashSet<string>();

        public static float GetAxis(string axisName)
        {
            return GetAxisRaw(axisName);
        }

        public static float GetAxisRaw(string axisName)
        {
            float value;
            return _axes.TryGetValue(axisName, out value) ? value : 0f;
        }

        public static bool GetButtonDown(string buttonName)
        {
            return _down.Contains(buttonName);
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return _down.Contains(key.ToString());
        }

        /// <summary>
        /// host: holds an axis at a value until it is set again.
        /// </summary>
        public static void SetAxis(string axisName, float value)
        {
            _axes[axisName] = value;
        }

        /// <summary>
        /// host: presses a button, or a key by its KeyCode name, for the next frame.
        /// </summary>
        public static void Press(string buttonName)
        {
            _pressed.Add(buttonName);
        }

        internal static void BeginFrame()
        {
            _down.UnionWith(_pressed);
            _pressed.Clear();
        }

        internal static void EndFrame()
        {
            _down.Clear();
        }
    }

    public static class Resources
    {
        private static readonly Dictionary<string, Object> _assets = new Dictionary<string, Object>();

        /// <summary>
        /// The asset added under that path, or null.
        /// </summary>
        public static Object Load(string path)
        {
            Object asset;
            return _assets.TryGetValue(path, out asset) ? asset : null;
        }

        public static T Load<T>(string path) where T : Object
        {
            return Load(path) as T;
        }

        /// <summary>
        /// host: adds an asset under a path. A GameObject leaves the scene: it gets no messages and
        /// no find sees it until Instantiate makes a live copy.
        /// </summary>
        public static void Add(string path, Object asset)
        {
            var go = asset as GameObject;
            if (go != null)
            {
                Engine.MakeAsset(go);
            }
            _assets[path] = asset;
        }
    }

    public static class Application
    {
        private static readonly Dictionary<string, Action> _levels = new Dictionary<string, Action>();
        private static string _pendingLevel;

        public static int targetFrameRate { get; set; }
        public static string loadedLevelName { get; private set; }

        /// <summary>
        /// Every scene object is destroyed and the level is built again; static fields are left
        /// alone. Called during a frame, the load happens at its end. A level the host has not
        /// registered is logged as an error and not loaded.
        /// </summary>
        public static void LoadLevel(string name)
        {
            if (!_levels.ContainsKey(name))
            {
                Debug.LogError("Level '" + name + "' couldn't be loaded: it is not in the build");
                return;
            }
            _pendingLevel = name;
            if (!Engine.InFrame)
            {
                LoadPending();
            }
        }

        /// <summary>
        /// host: registers the builder of a level.
        /// </summary>
        public static void AddLevel(string name, Action build)
        {
            _levels[name] = build;
        }

        internal static void LoadPending()
        {
            if (_pendingLevel == null)
            {
                return;
            }
            loadedLevelName = _pendingLevel;
            _pendingLevel = null;
            Engine.Load(_levels[loadedLevelName]);
        }
    }

    public static class Screen
    {
        public static bool fullScreen { get; set; }
    }

    public sealed class Camera : Behaviour
    {
        /// <summary>
        /// The first enabled camera on an active object tagged MainCamera.
        /// </summary>
        public static Camera main
        {
            get
            {
                foreach (Camera camera in Engine.FindLive<Camera>())
                {
                    if (camera.enabled && camera.tag == "MainCamera")
                    {
                        return camera;
                    }
                }
                return null;
            }
        }
    }

    /// <summary>
    /// The editor draws gizmos; nothing is drawn here.
    /// </summary>
    public static class Gizmos
    {
        public static Color color { get; set; }
        public static Matrix4x4 matrix { get; set; }

        public static void DrawLine(Vector3 from, Vector3 to)
        {
        }

        public static void DrawSphere(Vector3 center, float radius)
        {
        }

        public static void DrawCube(Vector3 center, Vector3 size)
        {
        }
    }

    public class Renderer : Component
    {
        [SerializeField]
        private bool _enabled = true;

        public bool enabled
        {
            get { return _enabled; }
            set { _enabled = value; }
        }
    }

    public sealed class MeshRenderer : Renderer
    {
    }

    public sealed class TrailRenderer : Renderer
    {
        [SerializeField]
        private float _time = 5f;

        /// <summary>
        /// Seconds that the trail lasts.
        /// </summary>
        public float time
        {
            get { return _time; }
            set { _time = value; }
        }
    }

    /// <summary>
    /// Plays from its start for its duration.
    /// </summary>
    public sealed class ParticleSystem : Component
    {
        [SerializeField]
        private float _duration = 5f;
        private double _startedAt;

        /// <summary>
        /// host: seconds that the system plays.
        /// </summary>
        public float duration
        {
            get { return _duration; }
            set { _duration = value; }
        }

        public bool isPlaying
        {
            get { return Engine.Now - _startedAt < _duration; }
        }

        internal override void OnAwake()
        {
            _startedAt = Engine.Now;
        }
    }

    public sealed class LensFlare : Behaviour
    {
        [SerializeField]
        private float _brightness = 1f;

        public float brightness
        {
            get { return _brightness; }
            set { _brightness = value; }
        }
    }

    public sealed class TextMesh : Component
    {
        [SerializeField]
        private Color _color = new Color(1f, 1f, 1f, 1f);

        public Color color
        {
            get { return _color; }
            set { _color = value; }
        }
    }

    public sealed class Sprite : Object
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class HideInInspector : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Field)]
    public sealed class MultilineAttribute : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Method)]
    public sealed class ContextMenu : Attribute
    {
        public ContextMenu(string itemName)
        {
        }
    }

    [AttributeUsage(AttributeTargets.Class)]
    public sealed class ExecuteInEditMode : Attribute
    {
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public RequireComponent(Type requiredComponent)
        {
        }
    }
}
