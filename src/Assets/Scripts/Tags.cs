/*
 * Tag name strings kept as constants so scripts look objects up by shared names.
 */
namespace Assets.Scripts
{
    public static class Tags
    {
        public const string Player = "Player";
        public const string Scene = "Scene";
        public const string SoundManager = "SoundManager";
        public const string UI = "UI";
    }
}
