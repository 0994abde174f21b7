/*
 * Checks how the player's animator moves between character states and swaps the mesh tied to each
 * state, reading the animator's current state by member name after each Run command. Walks idle,
 * sit, sit-shoot, run and shoot, checks an enemy barred from sitting shots is also blocked in the
 * air, and checks that a second state request made during a change is dropped.
 */
using System.Linq;
using Assets.Scripts.Character;
using Assets.Scripts.CharState;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class AnimationTests : SceneTest
    {
        private static CharacterState State
        {
            get { return Engine.Get<CharacterState>(Player.GetComponent<CharacterAnimator>(), "_currentState"); }
        }

        /// <summary>
        /// First throws when no MeshState is assigned the given state, which fails the test rather
        /// than returning null.
        /// </summary>
        private static MeshRenderer Mesh(CharacterState state)
        {
            return All<MeshState>().First(m => m.AssignedState == state).GetComponent<MeshRenderer>();
        }

        [Fact]
        public void MeshesSwitchWithAHideThenShowTurnForEachState()
        {
            Landed();
            Assert.Equal(CharacterState.Idle, State);
            Run("2 down");
            // Partway into a crouch the idle mesh is still shown but turned, its local y angle
            // between 1 and 89 degrees; later it is hidden, the sit mesh shown, and once Sit is
            // reached the turn is back at 0.
            Assert.Equal(CharacterState.Transition, State);
            Assert.True(Mesh(CharacterState.Idle).enabled);
            Assert.InRange(Mesh(CharacterState.Idle).transform.localRotation.eulerAngles.y, 1f, 89f);
            Run("5 down");
            Assert.False(Mesh(CharacterState.Idle).enabled);
            Assert.True(Mesh(CharacterState.Sit).enabled);
            Run("10 down");
            Assert.Equal(CharacterState.Sit, State);
            Assert.Equal(0f, Mesh(CharacterState.Sit).transform.localRotation.eulerAngles.y);

            Run("fire");
            Run("12");
            Assert.Equal(CharacterState.SitShoot, State);
            Run("30");
            Assert.Equal(CharacterState.Sit, State);
            Run("10 left");
            Run("10 left");
            Assert.Equal(CharacterState.Run, State);
            Run("90");
            Assert.Equal(CharacterState.Idle, State);
            Run("60");
            Run("fire");
            Run("12");
            Assert.Equal(CharacterState.Shoot, State);
            Run("30");
            Assert.Equal(CharacterState.Idle, State);
        }

        [Fact]
        public void AnAIThatCannotShootSittingCannotShootInTheAirEither()
        {
            Run("30");
            var enemy = Find<SimpleAIController>().Set("_isCanShootWhileSitting", false);
            enemy.GetComponent<Damagable>().Hit(1, Vector3.zero);
            Run("30");
            Place(enemy.gameObject, enemy.transform.position.x, 8f);
            Run("20");
            Assert.False(enemy.IsGrounded);
            Assert.True(Engine.Get<bool>(enemy.GetComponent<ShootingControllerAI>(), "IsBlocked"));
        }

        [Fact]
        public void RequestsDuringATransitionAreDropped()
        {
            Landed();
            // With the connector disabled only the two ChangeState calls drive the animator: Sit
            // arrives while the change to Run is under way, so it is dropped and its mesh never
            // shows.
            Player.GetComponent<CharacterAnimationConnector>().Disable();
            var animator = Player.GetComponent<CharacterAnimator>();
            animator.ChangeState(CharacterState.Run);
            animator.ChangeState(CharacterState.Sit);
            Run("20");
            Assert.Equal(CharacterState.Run, State);
            Assert.False(Mesh(CharacterState.Sit).enabled);
        }
    }
}
