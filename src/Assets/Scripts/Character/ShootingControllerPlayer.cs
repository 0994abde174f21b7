/*
 * Player shooting: one shot for each press of Fire1, subject to the base cooldown and gates, with
 * a fixed scene sound for each shot.
 */
using UnityEngine;

namespace Assets.Scripts.Character {
    public class ShootingControllerPlayer : ShootingControllerBase {
        protected override bool GetShoot() {
            return Input.GetButtonDown("Fire1");
        }

        protected override void PlayShotSound() {
            SceneSoundManager.PlaySound("PlayerShot");
        }
    }
}
