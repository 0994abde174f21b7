/*
 * Layer name strings kept as constants so each layer name is written in one place.
 */
namespace Assets.Scripts
{
    public static class Layers
    {
        public const string Ground = "Ground";
        public const string Player = "Player";
        public const string Enemy = "Enemy";
        public const string EnemyBullet = "EnemyBullet";
        public const string DeadEnemy = "DeadEnemy";
    }
}
