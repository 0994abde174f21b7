/*
 * Checks the view: the main camera's placement and aim, its vertical target offset with a dead
 * zone, billboards sharing the camera's forward, and the debug camera easing toward the player.
 * The second test covers the police flare's turn and brightness, the text's alpha, and the
 * AnimUtils helpers that set every state of an Animation to run forward from 0 or backward from 2.
 * It also checks the error line that a null Animation produces.
 */
using System.Linq;
using Assets.Scripts.Character;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class ViewTests : SceneTest
    {
        private static void Near(Vector3 expected, Vector3 actual)
        {
            Assert.True((expected - actual).magnitude < 0.01f, expected + " != " + actual);
        }

        [Fact]
        public void CameraFollowsTheVisualPartWithADeadZoneAndBillboardsFaceItsWay()
        {
            Landed();
            Run("30 right");
            Transform camera = Camera.main.transform;
            var follow = camera.GetComponent<CameraFollow>();
            Vector3 target = Player.GetComponent<PlayerController>().VisualPart.position;
            // The camera sits 25 out from the axis in the visual part's horizontal direction and 5
            // up, and looks at (0, 1, 0).
            Near(new Vector3(target.x, 0f, target.z).normalized * 25f + Vector3.up * 5f, camera.position);
            Near((Vector3.up - camera.position).normalized, camera.forward);

            Run("jump");
            Run("40");
            // After an ordinary jump the offset stays at 1. Placing the player at height 5 moves
            // it to between 1.2 and 2, where it then holds for 60 more steps.
            Assert.Equal(1f, follow.camTargetOffset);
            Near(camera.forward, Find<Billboard>().transform.forward);
            Place(Player, 42f, 5f);
            Run("60");
            float offset = follow.camTargetOffset;
            Assert.InRange(offset, 1.2f, 2f);
            Run("60");
            Assert.Equal(offset, follow.camTargetOffset);

            Transform debug = Find<DebugCamera>().transform;
            float x = debug.position.x;
            Run("1");
            // Each step the debug camera covers a fifth of the remaining x distance; for example,
            // from 0 with the player at 10, it moves to 2.
            Assert.Equal(x + (Player.transform.position.x - x) * 0.2f, debug.position.x, 3);
        }

        [Fact]
        public void FlareSpinsAndBrightensTextAlphaFollowsAndAnimationsRunBothWays()
        {
            ExpectError("No animation");
            Run("2");
            Transform flare = Find<PoliceFlare>().transform;
            float turned = flare.localRotation.eulerAngles.y;
            Run("1");
            // The flare turns 6 degrees per step, wrapping at 360.
            Assert.Equal((turned + 6f) % 360f, flare.localRotation.eulerAngles.y, 2);
            float dot = Vector3.Dot(Camera.main.transform.forward, Quaternion.Euler(0f, turned, 0f) * Vector3.forward);
            // Brightness is the squared alignment with the camera, taken at the angle before the
            // step, times 15 and never under 4. A dot of 0.8 gives 9.6, and a dot of 0.3 gives
            // 1.35, which is raised to 4.
            Assert.Equal(Mathf.Max(dot * dot * 15f, 4f), Find<LensFlare>().brightness, 3);
            Assert.Equal(0.5f, Find<TextMesh>().color.a);

            Animation pieces = Location("lighthouse_1").transform.GetChild(0).animation;
            AnimUtils.SetBackward(pieces, "TakeOff");
            // Every state is set, whatever clip name is passed: backward gives speed -1 and time
            // 2, forward gives speed 1 and time 0.
            Assert.All(pieces.Cast<AnimationState>(), s => Assert.Equal((-1f, 2f), (s.speed, s.time)));
            AnimUtils.SetForward(pieces, "Landing");
            Assert.All(pieces.Cast<AnimationState>(), s => Assert.Equal((1f, 0f), (s.speed, s.time)));
            // A null Animation writes an error line rather than throwing, and the ExpectError at
            // the top allows that line.
            AnimUtils.SetForward(null, "Landing");
            Assert.Contains("Error: No animation", Output);
        }
    }
}
