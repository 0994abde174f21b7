using Assets.Scripts.Character;
using Xunit;

namespace Tests
{
    public class HealthTests : SceneTest
    {
        [Fact]
        public void PlayerLosesHealthWhenHitAfterStart()
        {
            Run("1");
            var damagable = Player.GetComponent<Damagable>();

            damagable.Hit(1, UnityEngine.Vector3.zero);

            Assert.Equal(4, damagable.Health);
        }
    }
}
