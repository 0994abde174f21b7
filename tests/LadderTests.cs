/*
 * Checks ladder use: climbing on from below, moving up and down, leaving at the top onto the
 * ledge, and refusals when crouched, from above, or away from the ladder, with descent from above
 * and stepping off sideways. OnLadder reads the connector's IsLadder flag after each Run command.
 */
using Assets.Scripts.Character;
using Assets.Scripts.CharState;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class LadderTests : SceneTest
    {
        private static bool OnLadder
        {
            get { return Player.GetComponent<CharacterAnimationConnector>().IsLadder; }
        }

        [Fact]
        public void PlayerClimbsFromBelowWithVerticalAndLeavesAtTheTopOntoTheLedge()
        {
            Landed();
            Place(Player, 44.8f);
            Run("30");
            // On the ladder the rigidbody is kinematic and PlayerController off; 30 steps up raise
            // the player 1.4 to 1.5, and 30 down return it to within 0.01.
            Run("climb");
            Assert.True(OnLadder);
            Assert.True(Player.rigidbody.isKinematic);
            Assert.False(Player.GetComponent<PlayerController>().enabled);
            float y = Player.transform.position.y;
            Run("30 up");
            Assert.InRange(Player.transform.position.y, y + 1.4f, y + 1.5f);
            Assert.Equal(CharacterState.Ladder, Engine.Get<CharacterState>(Player.GetComponent<CharacterAnimator>(), "_currentState"));
            Run("30 down");
            Assert.InRange(Player.transform.position.y, y - 0.01f, y + 0.01f);

            // Climbing past the top puts physics and control back and lands the player on the
            // ledge near y 4.95; with GroundCheck lowered to -0.6 the climb still ends.
            Run("120 up");
            Assert.False(OnLadder);
            Assert.False(Player.rigidbody.isKinematic);
            Assert.True(Player.GetComponent<PlayerController>().enabled);
            Run("30");
            Assert.InRange(Player.transform.position.y, 4.94f, 4.96f);

            Player.GetComponent<PlayerController>().GroundCheck.localPosition = new Vector3(0f, -0.6f, 0f);
            Place(Player, 44.8f);
            Run("30");
            Run("climb");
            Run("150 up");
            Assert.False(OnLadder);
        }

        [Fact]
        public void NoClimbCrouchedOrDescentFromBelowDescentFromAboveAndSidewaysStepOff()
        {
            Landed();
            Place(Player, 44.8f);
            // Climb while crouched fails and descent from below fails; from above at y 5 only
            // descent works, and stepping left leaves the ladder at x 44 and falls to y about
            // 0.45.
            Run("30 down");
            Run("climb");
            Assert.False(OnLadder);
            Run("10 up");
            Run("descent");
            Assert.False(OnLadder);

            Place(Player, 45f, 5f);
            Run("30");
            Run("climb");
            Assert.False(OnLadder);
            Run("descent");
            Assert.True(OnLadder);
            Run("60 down");
            Assert.InRange(Player.transform.position.y, 2f, 3f);
            Run("left");
            Assert.False(OnLadder);
            Assert.InRange(Player.transform.position.x, 43.9f, 44.1f);
            Run("60");
            Assert.InRange(Player.transform.position.y, 0.44f, 0.46f);

            Place(Player, 40f);
            Run("10");
            Run("climb");
            Assert.False(OnLadder);
        }
    }
}
