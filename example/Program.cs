using System;
using System.Globalization;
using System.Text;
using Assets.Scripts;
using Assets.Scripts.Character;
using Assets.Scripts.CharState;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace Example
{
    /// <summary>
    /// The start: builds the scene named on the command line ("Main" when none is), then plays it
    /// from typed commands, one a line, printing a status line after each.
    /// </summary>
    public static class Program
    {
        public static void Main(string[] args)
        {
            CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            DemoScene.Register();
            Application.LoadLevel(args.Length > 0 ? args[0] : "Main");
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                Console.WriteLine(Commands.Run(line));
            }
        }
    }

    public static class Commands
    {
        public static int Frame { get; private set; }

        /// <summary>
        /// "[N] [left|right|up|down|jump|fire|climb|descent|space ...]" runs N frames with the axes
        /// held and the buttons pressed on the first; "restart", "fullscreen", "sound off", "sound
        /// on" and, in the "Test" scene, "switch" press the UI's buttons, where the scene has them.
        /// Returns the status line.
        /// </summary>
        public static string Run(string line)
        {
            string[] words = line.Trim().ToLowerInvariant().Split(new[] { ' ', '\t' }, StringSplitOptions.RemoveEmptyEntries);
            string command = string.Join(" ", words);
            switch (command)
            {
                case "restart":
                    // The click's frame ends with the reload, and the rebuilt scene's first frame
                    // runs before the line is printed.
                    return Click<DeathScreen>(command, screen => { screen.Restart(); Step(1); });
                case "fullscreen":
                    return Click<FullScreenSwitcher>(command, button => button.Fullscreen());
                case "sound off":
                    return Click<SoundSwitcher>(command, button => button.DisableSound());
                case "sound on":
                    return Click<SoundSwitcher>(command, button => button.EnableSound());
                case "switch":
                    return Click<TestLevelSwitcher>(command, button => button.Switch());
            }
            int frames = 1;
            float horizontal = 0f, vertical = 0f;
            for (int i = 0; i < words.Length; i++)
            {
                switch (words[i])
                {
                    case "left": horizontal = -1f; break;
                    case "right": horizontal = 1f; break;
                    case "up": vertical = 1f; break;
                    case "down": vertical = -1f; break;
                    case "jump": Input.Press("Jump"); break;
                    case "fire": Input.Press("Fire1"); break;
                    case "climb": Input.Press("Climb"); break;
                    case "descent": Input.Press("Descent"); break;
                    case "space": Input.Press(KeyCode.Space.ToString()); break;
                    default:
                        if (i > 0 || !int.TryParse(words[i], out frames) || frames < 0)
                        {
                            return "unknown command: " + words[i];
                        }
                        break;
                }
            }
            Input.SetAxis("Horizontal", horizontal);
            Input.SetAxis("Vertical", vertical);
            Step(frames);
            Input.SetAxis("Horizontal", 0f);
            Input.SetAxis("Vertical", 0f);
            return Status();
        }

        private static void Step(int frames)
        {
            for (int i = 0; i < frames; i++)
            {
                Engine.Step();
                Frame++;
            }
        }

        /// <summary>
        /// Clicks the scene's button of this type, or answers that the scene has none.
        /// </summary>
        private static string Click<T>(string command, Action<T> click) where T : Object
        {
            T button = Object.FindObjectOfType<T>();
            if (button == null)
            {
                return "unknown command: " + command;
            }
            click(button);
            return Status();
        }

        /// <summary>
        /// Frame, player position in the plane and on the cylinder, health, animator state, enemies,
        /// location motion, dialogue on show, fade, music, death screen, full screen and listener
        /// volume.
        /// </summary>
        public static string Status()
        {
            var text = new StringBuilder("frame " + Frame);
            GameObject player = GameObject.FindGameObjectWithTag(Tags.Player);
            if (player != null)
            {
                text.Append(" | player " + player.transform.position + " on cylinder " + player.GetComponent<PlayerController>().VisualPart.position);
                text.Append(" | hp " + player.GetComponent<Damagable>().Health);
                text.Append(" | " + Engine.Get<CharacterState>(player.GetComponent<CharacterAnimator>(), "_currentState"));
            }
            int live = 0, dead = 0;
            foreach (SimpleAIController enemy in Object.FindObjectsOfType<SimpleAIController>())
            {
                if (enemy.GetComponent<Damagable>().Alive)
                {
                    live++;
                }
                else
                {
                    dead++;
                }
            }
            text.Append(" | enemies " + live + " live " + dead + " dead");
            text.Append(" | location " + (LevelAnim.InProgress ? "moving" : "still"));
            string dialogue = "";
            foreach (PhraseView view in Object.FindObjectsOfType<PhraseView>())
            {
                if (view.IsShowing())
                {
                    dialogue = Engine.Get<Text>(view, "Text").text;
                }
            }
            text.Append(" | dialogue \"" + dialogue + "\"");
            text.Append(" | fade " + (FadeScreen.Instance != null ? FadeScreen.Instance.FadeImage.color.a : 0f).ToString("F2"));
            string music = "none";
            foreach (AudioSource source in Object.FindObjectsOfType<AudioSource>())
            {
                if (source.name.Contains("Music") && source.isPlaying)
                {
                    music = source.name + " at " + source.volume.ToString("F2");
                }
            }
            text.Append(" | music " + music);
            DeathScreen death = Object.FindObjectOfType<DeathScreen>();
            text.Append(" | death screen " + (death != null && Engine.Get<GameObject>(death, "_deathScreen").activeSelf ? "shown" : "hidden"));
            text.Append(" | full screen " + (Screen.fullScreen ? "on" : "off"));
            text.Append(" | volume " + AudioListener.volume);
            return text.ToString();
        }
    }
}
