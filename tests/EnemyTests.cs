/*
 * Checks enemy waves and behaviour: when SpawnPointDispatcher spawns after a delay or a kill, how
 * kill counts and cleanup work, how EnemyDetection raises the alarm and the enemy fires, how
 * enemies patrol, turn, sit and die, and how AIStrike steps through a pattern string. Enemies are
 * killed with repeated one-point hits and the scene is advanced with Run, so each assert checks
 * what the counts have produced by that point.
 */
using System.Linq;
using Assets.Scripts;
using Assets.Scripts.AI;
using Assets.Scripts.Character;
using UnityEngine;
using Xunit;

namespace Tests
{
    public class EnemyTests : SceneTest
    {
        /// <summary>
        /// Hits one point at a time until Alive is false, so it kills whatever the enemy's health.
        /// </summary>
        private static void Kill(SimpleAIController enemy)
        {
            var damagable = enemy.GetComponent<Damagable>();
            while (damagable.Alive)
            {
                damagable.Hit(1, Vector3.zero);
            }
        }

        [Fact]
        public void WaveSpawnsAtOnceAfterADelayAndOnAKillAndTakeOffCleansUp()
        {
            // One enemy shows at 30 steps and a second only between 170 and 200; a kill is counted
            // at once and brings a third between 55 and 65 steps later.
            Run("30");
            Assert.Single(All<SimpleAIController>());
            Assert.Equal("SimpleEnemy(Clone)", Find<SimpleAIController>().name);
            Run("140");
            Assert.Single(All<SimpleAIController>());
            Run("30");
            Assert.Equal(2, All<SimpleAIController>().Length);

            Kill(All<SimpleAIController>()[0]);
            var dispatcher = Find<SpawnPointDispatcher>();
            Assert.Equal(1, dispatcher.GetKillsCount());
            Run("55");
            Assert.Equal(2, All<SimpleAIController>().Length);
            Run("10");
            Assert.Equal(3, All<SimpleAIController>().Length);
            Assert.False(dispatcher.IsAllKilled());

            foreach (SimpleAIController enemy in All<SimpleAIController>())
            {
                Kill(enemy);
            }
            // Once all are killed, playing lighthouse_1's LevelAnim back leaves no enemies after
            // one step, and a RequestSpawn afterwards spawns none in 300 steps.
            Assert.True(dispatcher.IsAllKilled());
            Location("lighthouse_1").GetComponent<LevelAnim>().PlayBack();
            Run("1");
            Assert.Empty(All<SimpleAIController>());
            dispatcher.RequestSpawn();
            Run("300");
            Assert.Empty(All<SimpleAIController>());
        }

        [Fact]
        public void TwoKillsInAFrameStillSpawnAndCleanUpWithSurvivorsLetsThePointsSpawnAgain()
        {
            Run("200");
            var dispatcher = Find<SpawnPointDispatcher>();
            // Two kills back to back still bring a third enemy; CleanUp then removes all, sets the
            // kill count to 0 and lets the next RequestSpawn spawn within one step.
            Kill(All<SimpleAIController>()[0]);
            Kill(All<SimpleAIController>()[1]);
            Run("120");
            Assert.Equal(3, All<SimpleAIController>().Length);

            dispatcher.CleanUp();
            Run("1");
            Assert.Empty(All<SimpleAIController>());
            Assert.Equal(0, dispatcher.GetKillsCount());
            dispatcher.RequestSpawn();
            Run("1");
            Assert.Single(All<SimpleAIController>());
        }

        [Fact]
        public void EnemySpotsThePlayerShowsTheAlarmAndFiresInPatterns()
        {
            Landed();
            var detection = Find<EnemyDetection>();
            // The alarm renderer is reached through EnemyDetection's _alarmSign member and then
            // its _mesh member.
            var alarm = Engine.Get<MeshRenderer>(Engine.Get<AlarmSign>(detection, "_alarmSign"), "_mesh");
            Assert.False(alarm.enabled);
            Place(Player, 20f);
            bool sawAlarm = false, sawEnemyBullet = false;
            // Runs until the player first loses health or 600 steps pass, noting whether the alarm
            // was ever shown while alerted and whether any bullet was on the EnemyBullet layer.
            for (int i = 0; i < 600 && Player.GetComponent<Damagable>().Health == 5; i++)
            {
                Run("1");
                sawAlarm |= detection.IsAlerted && alarm.enabled;
                sawEnemyBullet |= All<Bullet>().Any(b => b.gameObject.layer == LayerMask.NameToLayer(Layers.EnemyBullet));
            }
            Assert.True(sawAlarm);
            Assert.True(sawEnemyBullet);
            Assert.Equal(4, Player.GetComponent<Damagable>().Health);
            Assert.Contains("[audio] ShotSounds", Output);
        }

        [Fact]
        public void EnemiesPatrolWalkTurnWhenHitSitOnTimersAndCryOutOnDeath()
        {
            Landed();
            SimpleAIController[] enemies = All<SimpleAIController>();
            float min = 99f, max = 0f;
            // Over 600 steps the first enemy ranges between about x 23.5 and 26.5 while the second
            // ends near 27.
            for (int i = 0; i < 600; i++)
            {
                Run("1");
                min = System.Math.Min(min, enemies[0].transform.position.x);
                max = System.Math.Max(max, enemies[0].transform.position.x);
            }
            Assert.InRange(min, 23.3f, 23.7f);
            Assert.InRange(max, 26.3f, 26.7f);
            Assert.InRange(enemies[1].transform.position.x, 26.8f, 27.2f);

            Place(Player, 40f);
            var walker = enemies[1];
            // One hit plays a hit sound, alerts the walker, and within two steps it faces +x; it
            // must then sit within 400 steps.
            walker.GetComponent<Damagable>().Hit(1, Vector3.zero);
            Assert.Contains("[audio] HitSounds", Output);
            Assert.True(walker.GetComponent<EnemyDetection>().IsAlerted);
            Run("2");
            Assert.True(walker.transform.right.x > 0f);
            bool sat = false;
            for (int i = 0; i < 400 && !sat; i++)
            {
                Run("1");
                sat = walker.IsSittingNow;
            }
            Assert.True(sat);

            // The killing hit gives no death sound after one step, only after 400 more, by which
            // time the enemy's up axis has at most 0.1 toward world up.
            walker.GetComponent<Damagable>().Hit(1, Vector3.zero);
            Run("1");
            Assert.DoesNotContain("[audio] DeathSounds", Output);
            Run("400");
            Assert.Contains("[audio] DeathSounds", Output);
            Assert.True(Vector3.Dot(walker.transform.up, Vector3.up) <= 0.1f);
        }

        [Fact]
        public void StrikePatternsShootPauseStallOnUnknownCharactersAndReset()
        {
            // With "*.x" the first Update fires and returns true, the next four return false and
            // IsComplete stays false while the unknown x logs the expected error; Reset starts
            // over at the first shot. A lone "*" fires once, is then complete, and further Updates
            // return false.
            ExpectError("Unknown char in strike pattern");
            Run("1");
            var strike = new AIStrike().Set("_pattern", "*.x");
            strike.DelayValue = 0.05f;
            Assert.True(strike.Update());
            Assert.False(strike.Update());
            Assert.False(strike.Update());
            Assert.False(strike.Update());
            Assert.False(strike.Update());
            Assert.False(strike.IsComplete());
            Assert.Contains("Error: Unknown char in strike pattern", Output);
            strike.Reset();
            Assert.True(strike.Update());

            var done = new AIStrike().Set("_pattern", "*");
            Assert.True(done.Update());
            Assert.True(done.IsComplete());
            Assert.False(done.Update());
        }
    }
}
