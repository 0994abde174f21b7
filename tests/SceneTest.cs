using System;
using System.IO;
using Example;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>
    /// Starts each test from a freshly built demo scene with src/'s static state as a new run has
    /// it, and fails the test on any error line that the frame loop writes.
    /// </summary>
    public abstract class SceneTest : IDisposable
    {
        private readonly StringWriter _output = new StringWriter();
        private readonly TextWriter _console = Console.Out;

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
            Application.LoadLevel("Main");
        }

        /// <summary>
        /// What the frame loop has written so far.
        /// </summary>
        protected string Output { get { return _output.ToString(); } }

        protected static string Run(string line)
        {
            return Commands.Run(line);
        }

        protected static GameObject Player
        {
            get { return GameObject.FindGameObjectWithTag("Player"); }
        }

        protected static T Find<T>() where T : UnityEngine.Object
        {
            return UnityEngine.Object.FindObjectOfType<T>();
        }

        public void Dispose()
        {
            Console.SetOut(_console);
            Assert.DoesNotContain("Error:", Output);
        }
    }
}
