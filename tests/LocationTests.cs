/*
 * Drives the first location's landing, its dialogue and the hop to lighthouse_2, checking at each
 * stage the level animation flags, which pieces are shown, the physics holder, the piece heights
 * and the music track. A second test attaches a transition whose target matches no location and
 * checks that it still resolves its current location through its parents while logging the missing
 * one.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class LocationTests : SceneTest
    {
        /// <summary>
        /// Single throws unless exactly one source with Music in its name is playing, so this also
        /// proves that no two tracks overlap.
        /// </summary>
        private static string Music
        {
            get { return All<AudioSource>().Single(s => s.name.Contains("Music") && s.isPlaying).name; }
        }

        /// <summary>
        /// Fails unless every piece of the location stands between the bounds and, for order 1 (or
        /// -1), each piece stands higher (or lower) than the one before it.
        /// </summary>
        private static void AssertHeights(string location, int order, float low, float high)
        {
            Transform pieces = Location(location).transform;
            float[] y = Enumerable.Range(0, 3).Select(i => pieces.Find("Piece" + i).position.y).ToArray();
            string heights = string.Join(" ", y);
            Assert.True(y.All(h => h >= low && h <= high), heights);
            // Multiplying each step by order makes 1 mean strictly rising and -1 strictly falling,
            // while 0 skips ordering. For example, heights 2, 5, 9 with order -1 give -3 and -4
            // and fail.
            Assert.True(order == 0 || (order * (y[1] - y[0]) > 0f && order * (y[2] - y[1]) > 0f), heights);
        }

        [Fact]
        public void StartLocationLandsAndAnArmedTriggerTakesThePlayerToTheNext()
        {
            // One step in, the landing of lighthouse_1 is under way: its pieces are shown, those
            // of lighthouse_2 are not, and Music_1 alone plays.
            Run("1");
            Assert.True(LevelAnim.InProgress);
            Assert.True(PiecesShown("lighthouse_1"));
            Assert.False(PiecesShown("lighthouse_2"));
            Assert.Equal("Music_1", Music);
            Run("10");
            Assert.True(Location("lighthouse_1").transform.Find("physics").gameObject.activeSelf);
            AssertHeights("lighthouse_1", 1, 0.1f, 19.9f);
            Assert.NotEmpty(All<Assets.Scripts.Character.SimpleAIController>());
            Run("30");
            Assert.False(LevelAnim.InProgress);
            Assert.True(DialogueManager.ShowingDialog);
            Run("210");
            Run("space");
            Run("120");
            // Low and high are both 0, so every piece must rest at exactly y 0 once the dialogue
            // is closed.
            AssertHeights("lighthouse_1", 0, 0f, 0f);

            Place(Player, 49f);
            Run("5");
            Collider trigger = All<SceneTrigger>().First(t => t.NextSceneName == "lighthouse_2").collider;
            // The trigger's collider is off both while the player stands beside it and during the
            // take-off.
            Assert.False(trigger.enabled);
            Run("60 right");
            Assert.True(LevelAnim.InProgress);
            Assert.False(trigger.enabled);
            Assert.Equal(1, LevelAnim.Direction);
            float x = Player.transform.position.x;
            AssertHeights("lighthouse_1", -1, 0.1f, 19.9f);
            // Even with left held for 20 steps, the player ends more than 0.2 further right, so
            // input does not override the transition.
            Run("20 left");
            Assert.True(Player.transform.position.x > x + 0.2f, "x " + x + " -> " + Player.transform.position.x);
            // Lighthouse_2 shows 40 steps later. Lighthouse_1 stays shown until 60 more steps,
            // when its physics is off, Music_2 alone plays and InProgress clears.
            Run("40");
            Assert.True(PiecesShown("lighthouse_2"));
            Run("60");
            Assert.False(PiecesShown("lighthouse_1"));
            Assert.False(Location("lighthouse_1").transform.Find("physics").gameObject.activeSelf);
            Assert.Equal("Music_2", Music);
            Assert.False(LevelAnim.InProgress);
        }

        [Fact]
        public void TransitionsFindTheirLocationUpTheHierarchyAndReportAMissingOne()
        {
            // Registering the error before the steps run keeps Dispose from failing on it.
            ExpectError("Can't find scene with name nowhere");
            Run("12");
            GameObject holder = Location("lighthouse_1").transform.Find("physics").gameObject;
            var transition = holder.AddComponent<SceneTransition>();
            transition.NextSceneName = "nowhere";
            Run("1");
            // The current scene is the enclosing location; the next stays null because no location
            // is named nowhere.
            Assert.Equal("lighthouse_1", Engine.Get<LevelAnim>(transition, "CurrentScene").name);
            Assert.Null(Engine.Get<LevelAnim>(transition, "NextScene"));
            Assert.Contains("Error: Can't find scene with name nowhere", Output);
        }
    }
}
