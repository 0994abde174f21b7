using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Assets.Scripts;
using Example;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Starts each test from a freshly built demo scene with src/'s static state as a new run has
    /// it, and fails the test on any error line that the frame loop writes and the test did not
    /// expect.
    /// </summary>
    public abstract class SceneTest : IDisposable
    {
        private readonly StringWriter _output = new StringWriter();
        private readonly TextWriter _console = Console.Out;
        private readonly List<string> _expectedErrors = new List<string>();

        protected SceneTest()
        {
            Console.SetOut(_output);
            LevelAnim.InProgress = false;
            LevelAnim.Direction = 0;
            DialogueManager.ShowingDialog = false;
            DialogueManager.IsBlockingInput = false;
            Screen.fullScreen = false;
            AudioListener.volume = 1f;
            DemoScene.Register();
            Application.AddLevel("Empty", () => { });
            Application.LoadLevel("Main");
        }

        /// <summary>
        /// What the frame loop has written so far.
        /// </summary>
        protected string Output { get { return _output.ToString(); } }

        protected void ExpectError(string text)
        {
            _expectedErrors.Add(text);
        }

        protected static string Run(string line)
        {
            return Commands.Run(line);
        }

        /// <summary>
        /// Waits out the first landing and its dialogue, Space included.
        /// </summary>
        protected static void Landed()
        {
            Run("240");
            Run("space");
            Run("120");
        }

        protected static GameObject Player
        {
            get { return GameObject.FindGameObjectWithTag(Tags.Player); }
        }

        protected static void Place(GameObject go, float x, float y = 0.5f)
        {
            go.transform.position = new Vector3(x, y, 0f);
        }

        protected static T Find<T>() where T : UnityEngine.Object
        {
            return UnityEngine.Object.FindObjectOfType<T>();
        }

        protected static T[] All<T>() where T : UnityEngine.Object
        {
            return UnityEngine.Object.FindObjectsOfType<T>();
        }

        protected static GameObject Location(string name)
        {
            return GameObject.FindGameObjectsWithTag(Tags.Scene).First(go => go.name == name);
        }

        /// <summary>
        /// Whether a location's first visual piece is on show, as it is from its landing until its
        /// take-off ends.
        /// </summary>
        protected static bool PiecesShown(string location)
        {
            return Location(location).transform.Find("Piece0").gameObject.activeSelf;
        }

        /// <summary>
        /// Tears the scene down, so that OnDestroy runs within the test, and checks the error lines.
        /// </summary>
        public void Dispose()
        {
            Application.LoadLevel("Empty");
            Console.SetOut(_console);
            IEnumerable<string> errors = Output.Split('\n').Where(l => l.StartsWith("Error:") && !_expectedErrors.Any(l.Contains));
            Assert.True(!errors.Any(), string.Join("\n", errors));
        }
    }
}
