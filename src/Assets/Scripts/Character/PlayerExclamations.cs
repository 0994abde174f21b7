/*
 * Player version of the exclamation hooks: a hit and a death each pass a fixed sound id to
 * SceneSoundManager.
 */
namespace Assets.Scripts.Character {
    public class PlayerExclamations : BaseExclamations {
        protected override void PlayHit() {
            SceneSoundManager.PlaySound("PlayerHit");
        }

        protected override void PlayDeath() {
            SceneSoundManager.PlaySound("PlayerDeath");
        }
    }
}
