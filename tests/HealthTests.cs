/*
 * Checks health: hits cost points with a pause between them for the player, death disables the
 * player's controllers and later shows the death panel, restart rebuilds the scene at full health,
 * and enemy Damagable takes every hit, reports old health to OnHit and caps Heal.
 */
using Assets.Scripts;
using Assets.Scripts.Character;
using Assets.Scripts.CharState;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    public class HealthTests : SceneTest
    {
        [Fact]
        public void HitsCostHealthDeathTopplesAndShowsTheScreenAndRestartRebuilds()
        {
            Run("1");
            var damagable = Player.GetComponent<Damagable>();
            // Two hits in one step cost only one point, 5 to 4; a hit 61 steps later costs
            // another, to 3, with the slider at 2 and the counter at "x 3".
            damagable.Hit(1, Vector3.zero);
            damagable.Hit(1, Vector3.zero);
            Assert.Equal(4, damagable.Health);
            Run("61");
            damagable.Hit(1, Vector3.zero);
            Run("1");
            Assert.Equal(3, damagable.Health);
            Assert.Equal(2f, Find<Slider>().value);
            Assert.Equal("x 3", Find<Assets.Scripts.UI.HealthbarCounter>().GetComponent<Text>().text);
            Assert.Contains("[audio] PlayerHit", Output);

            for (int i = 0; i < 3; i++)
            {
                Run("61");
                damagable.Hit(1, Vector3.zero);
            }
            // After death the player is toppled and the death panel still hidden at 170 steps but
            // shown by 180.
            Assert.False(damagable.Alive);
            Assert.Contains("[audio] PlayerDeath", Output);
            Assert.False(Player.GetComponent<PlayerController>().enabled);
            Assert.False(Player.GetComponent<ShootingControllerPlayer>().enabled);
            Assert.False(Player.GetComponent<CharacterAnimationConnector>().enabled);
            Run("2");
            Assert.Equal(Find<HealthBarVisual>().transform.Find("Blank").GetComponent<Image>().sprite,
                         Find<HealthBarVisual>().transform.Find("Filled").GetComponent<Image>().sprite);
            GameObject panel = GameObject.FindGameObjectWithTag(Tags.UI).transform.Find("DeathPanel").gameObject;
            Run("170");
            Assert.False(panel.activeSelf);
            Assert.True(Vector3.Dot(Player.transform.up, Vector3.up) < 0.99f);
            Run("10");
            Assert.True(panel.activeSelf);

            // restart returns a status line with hp 5, destroys the old panel and sets
            // LevelAnim.Direction back to 0.
            LevelAnim.Direction = 1;
            Assert.Contains("| hp 5 |", Run("restart"));
            Assert.True(panel == null);
            Assert.Equal(0, LevelAnim.Direction);
            Assert.Equal(5, Player.GetComponent<Damagable>().Health);
        }

        [Fact]
        public void OnHitSeesTheOldHealthEnemiesHaveNoInvulnerabilityAndHealCapsWithoutRevival()
        {
            Run("30");
            var enemy = Find<SimpleAIController>().GetComponent<Damagable>();
            int seen = -1;
            // The handler records health when OnHit fires: 2 on a hit that leaves 1, so it runs
            // before the point is removed. Heal(5) from 1 stops at 2, and once dead, Heal(1) and
            // another hit leave health 0 and OnHit unfired.
            enemy.OnHit += () => seen = enemy.Health;
            enemy.Hit(1, Vector3.zero);
            Assert.Equal(2, seen);
            enemy.Heal(5);
            Assert.Equal(2, enemy.Health);
            enemy.Hit(1, Vector3.zero);
            enemy.Hit(1, Vector3.zero);
            Assert.False(enemy.Alive);
            enemy.Heal(1);
            enemy.Hit(1, Vector3.zero);
            Assert.Equal(0, enemy.Health);
            Assert.Equal(1, seen);
        }
    }
}
