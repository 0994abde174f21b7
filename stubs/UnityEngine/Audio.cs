// Stands in for the Unity engine so that the scripts in src/ run here: sound sources that write a line instead of sounding.
using System;

namespace UnityEngine
{
    public sealed class AudioSource : Behaviour
    {
        [SerializeField]
        private float _volume = 1f;

        /// <summary>
        /// Between 0 and 1, as in the engine.
        /// </summary>
        public float volume
        {
            get { return _volume; }
            set { _volume = Mathf.Clamp(value, 0f, 1f); }
        }

        public bool isPlaying { get; private set; }

        /// <summary>
        /// Nothing sounds here, so a line names the source's object.
        /// </summary>
        public void Play()
        {
            isPlaying = true;
            Console.WriteLine("[audio] " + name);
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }

    public static class AudioListener
    {
        public static float volume { get; set; } = 1f;
    }
}
