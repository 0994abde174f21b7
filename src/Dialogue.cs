using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Class Dialogue 
/// Represents a dialogue content
/// </summary>
public class Dialogue : MonoBehaviour
{
    /// <summary>
    /// Phrase - a single row in dialogue. Along with text, has author info and display time.
    /// </summary>
    [System.Serializable]
    public class Phrase
    {
        /// <summary>
        /// Author enum (actual authors are sprites in manager).
        /// </summary>
        public enum AuthorEnum
        {
            /// <summary>
            /// Cop, Anthony and Unknown use the right panel with their own sprite, Hero uses the
            /// left panel, and None uses the centre.
            /// </summary>
            None, Hero, Cop, Anthony, Unknown
        }

        /// <summary>
        /// Gets or sets the author.
        /// </summary>
        /// <value>The author.</value>
        public AuthorEnum Author;

        /// <summary>
        /// Gets or sets the text of phrase.
        /// </summary>
        /// <value>The text.</value>
        [Multiline]
        public string Text;

        /// <summary>
        /// Gets or sets the seconds for current phrase to show before next phrase.
        /// </summary>
        /// <value>The seconds.</value>
        public int Seconds;

        /// <summary>
        /// If phrase captures control, then player stops all other animations and waits (space++) before next phrase or dialogue completion. Used in anthony teaching
        /// </summary>
        public bool CaptureControl;

        /// <summary>
        /// A sound played when this phrase appears; empty means none.
        /// </summary>
        public string SoundName;
        /// <summary>
        /// Sound trigger delay
        /// </summary>
        public float SoundDelay;
        /// <summary>
        /// If set, the screen fades in when this phrase is shown.
        /// </summary>
        public bool ProcessFadeIn;
        /// <summary>
        /// If set, the screen fades out when this phrase is shown; when both are set, both are
        /// called.
        /// </summary>
        public bool ProcessFadeOut;
    }

    /// <summary>
    /// PHRASES LIST
    /// </summary>
    public List<Phrase> Phrases;

    /// <summary>
    /// Sound to play on dialogue end.
    /// </summary>
    [SerializeField] private string _endSoundName;

    /// <summary>
    /// Gets or sets the name of the end sound.
    /// </summary>
    /// <value>The name of the end sound.</value>
    public string EndSoundName { get { return _endSoundName; } }

    /// <summary>
    /// Hints spawner (for reaching next scene after dialogue)
    /// </summary>
    private DialogueSpawnPoint _spawner;

    /// <summary>
    /// Inits the dialogue with scene spawner (if some)
    /// </summary>
    /// <param name="spawner">Spawner.</param>
    public void Init(DialogueSpawnPoint spawner)
    {
        _spawner = spawner;
    }

    /// <summary>
    /// Raises the end event
    /// </summary>
    public void OnEnd()
    {
        // The spawner is cleared after use so that ending the dialogue switches scenes no more
        // than once.
        if (_spawner != null) {
            _spawner.SwitchScene();
            _spawner = null;
        }
    }
}
