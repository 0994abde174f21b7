/*
 * Checks movement on the wrapped platform after the opening landing: running, crouching, jumping,
 * a halt near x 10 to 11.1, the jump spacing and the wrap of x at both ends. It also pins how
 * LevelSetup's progress and height map through CyllinderSetup to the point where the visual part
 * is drawn.
 */
using Assets.Scripts.Character;
using Example;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class MovementTests : SceneTest
    {
        [Fact]
        public void PlayerRunsCrouchesJumpsAndStopsAtTheCrate()
        {
            Landed();
            var controller = Player.GetComponent<PlayerController>();

            Run("20 right");
            Assert.True(Player.transform.position.x > 6f);
            var level = Find<LevelSetup>();
            // The visual part must sit within 0.01 of the cylinder point for the player's progress
            // and the ground check's height.
            Vector3 onCylinder = Find<CyllinderSetup>().PositionOnCyllinder(level.Progress(Player.transform), level.Height(controller.GroundCheck));
            Assert.True((controller.VisualPart.position - onCylinder).magnitude < 0.01f);

            Run("90 right");
            Assert.InRange(Player.transform.position.x, 10f, 11.1f);

            Run("10 down");
            Assert.True(controller.IsSittingNow);
            // A jump from a crouch peaks near y 0.45 after 20 steps, while the later standing jump
            // clears 1.5.
            Run("jump");
            Run("20");
            Assert.InRange(Player.transform.position.y, 0.44f, 0.46f);

            Run("5 left");
            // Left input stands the player up and turns it to face left.
            Assert.False(controller.IsSittingNow);
            Assert.False(controller.FacingRight);

            Run("60");
            Run("jump");
            Run("20");
            Assert.True(Player.transform.position.y > 1.5f);
        }

        [Fact]
        public void JumpsAreHalfASecondApartAndTheCylinderWrapsAround()
        {
            Landed();
            Run("jump");
            // The second jump, one step after the first, adds nothing: vertical speed stays within
            // 7 to 8.4.
            Run("jump");
            Assert.InRange(Player.rigidbody.velocity.y, 7f, 8.4f);

            // Placed at -0.5 the player moves to about 59.5, and at 60.5 to about 0.5, so x wraps
            // over a range of 60.
            Place(Player, -0.5f);
            Run("1");
            Assert.InRange(Player.transform.position.x, 59.4f, 59.6f);
            Place(Player, 60.5f);
            Run("1");
            Assert.InRange(Player.transform.position.x, 0.4f, 0.6f);

            var cylinder = Find<CyllinderSetup>();
            // This radius makes the circumference one platform length. Progress 0 maps to (radius,
            // height, 0) and a quarter turn, 0.25, maps to (0, 0, radius).
            float radius = DemoScene.PlatformLength / (2f * Mathf.PI);
            Assert.True((cylinder.PositionOnCyllinder(0f, 2f) - new Vector3(radius, 2f, 0f)).magnitude < 0.001f);
            Assert.True((cylinder.PositionOnCyllinder(0.25f, 0f) - new Vector3(0f, 0f, radius)).magnitude < 0.001f);
            Assert.True((cylinder.DeltaRotation(0f, Quaternion.identity) * Vector3.right - new Vector3(0f, 0f, -1f)).magnitude < 0.001f);
            Place(Player, 30f);
            Assert.Equal(0.5f, Find<LevelSetup>().Progress(Player.transform), 3);
        }
    }
}
