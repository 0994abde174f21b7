/*
 * Checks the debug helpers' colour and radius settings and the switch command, which is unknown
 * until the Test level is loaded and there swaps lighthouse_1 and lighthouse_2 with a delay before
 * the new one shows and the old one hides.
 */
using UnityEngine;
using Xunit;

namespace Tests
{
    public class DevelopmentTests : SceneTest
    {
        [Fact]
        public void TestSceneCyclesTheLocationsAndTheHelpersCarryTheirSettings()
        {
            Run("1");
            Assert.Contains("Press F5 to run script transition", Output);
            Assert.Equal(Color.green, Find<DebugGizmos>().color);
            Assert.Equal(1f, Find<DebugGizmos>().radius);
            Run("10");
            Assert.Equal(Color.magenta, Find<BoxColliderDebugView>().Color);
            // Before LoadLevel the command string is answered with an unknown-command message.
            Assert.Equal("unknown command: switch", Run("switch"));

            Application.LoadLevel("Test");
            Run("150");
            Assert.True(PiecesShown("lighthouse_1"));
            Assert.False(PiecesShown("lighthouse_2"));
            Run("switch");
            Run("59");
            Assert.False(PiecesShown("lighthouse_2"));
            Run("2");
            Assert.True(PiecesShown("lighthouse_2"));
            Run("20");
            Assert.False(PiecesShown("lighthouse_1"));
            Run("120");
            Run("switch");
            Run("70");
            Assert.True(PiecesShown("lighthouse_1"));
            // After switching back, lighthouse_1's Piece0 must lie between y 10 and 19.9.
            Assert.InRange(Location("lighthouse_1").transform.Find("Piece0").position.y, 10f, 19.9f);
        }
    }
}
