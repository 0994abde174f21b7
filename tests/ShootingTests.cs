/*
 * Checks the player's shot after the opening landing: a bullet spawns with a shot sound and a
 * muzzle flash, flies along the facing, leaves the enemy at health 1 and is destroyed. A second
 * test makes sure no bullet appears during the landing, a blocking dialogue, a run or a jump, and
 * that a crouched shot starts lower and leaves its trail behind, unparented, for a while after the
 * bullet is gone.
 */
using System.Linq;
using Assets.Scripts.Character;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class ShootingTests : SceneTest
    {
        [Fact]
        public void FireShootsABulletThatFliesAlongTheFacingAndHitsAnEnemy()
        {
            Landed();
            Place(Player, 20f);
            Run("30");
            var enemy = Find<SimpleAIController>().GetComponent<Damagable>();

            Run("fire");
            var bullet = Find<Bullet>();
            Assert.NotNull(bullet);
            Assert.InRange(bullet.transform.position.y, 1.3f, 1.4f);
            Assert.Contains("[audio] PlayerShot", Output);
            // Five steps later the bullet must have gone more than 1 further along x.
            float startX = bullet.transform.position.x;
            Run("1");
            Assert.Contains(All<ParticleDestroy>(), p => p.name == "MuzzleFlash(Clone)");
            Run("4");
            Assert.True(bullet.transform.position.x > startX + 1f);

            // After 45 steps the flash is gone, the enemy's health is 1 and the held bullet
            // compares equal to null.
            Run("40");
            Assert.DoesNotContain(All<ParticleDestroy>(), p => p.name == "MuzzleFlash(Clone)");
            Assert.Equal(1, enemy.Health);
            Assert.True(bullet == null);
        }

        [Fact]
        public void NoShotWhileRunningInTheAirInABlockingDialogueOrALanding()
        {
            // At step 25 the player is grounded but the landing still runs, and firing makes no
            // bullet.
            Run("25");
            Assert.True(LevelAnim.InProgress && Player.GetComponent<PlayerController>().IsGrounded);
            Run("fire");
            Assert.Null(Find<Bullet>());
            Run("213");
            Assert.True(DialogueManager.IsBlockingInput);
            Run("fire");
            Assert.Null(Find<Bullet>());
            Run("space");
            Run("120");

            Run("20 left");
            // Firing while running left, or 10 steps after a jump, also makes no bullet.
            Run("left fire");
            Assert.Null(Find<Bullet>());
            Run("90");
            Run("jump");
            Run("10");
            Run("fire");
            Assert.Null(Find<Bullet>());
            Run("120");

            // A crouched shot spawns between y 0.7 and 0.8 and points left, the way the player
            // faces.
            Run("10 down");
            Run("fire");
            var bullet = Find<Bullet>();
            Assert.InRange(bullet.transform.position.y, 0.7f, 0.8f);
            Assert.True(bullet.transform.right.x < 0f);
            Run("50");
            Assert.True(bullet == null);
            // The trail outlives the bullet as a root object and is gone 15 steps later.
            var trail = Find<TrailRenderer>();
            Assert.NotNull(trail);
            Assert.Null(trail.transform.parent);
            Run("15");
            Assert.Null(Find<TrailRenderer>());
        }
    }
}
