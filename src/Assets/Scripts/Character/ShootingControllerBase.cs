/*
 * Base for anything that fires bullets. Each frame Update ticks down a cooldown and checks the
 * blocking, dialogue and level-animation gates. It then asks the subclass's GetShoot, and on true
 * spawns a bullet at the active tip. Subclasses supply the trigger and the sound. _activeTip has
 * no value until SetTip runs, and Shoot reads it.
 */
using UnityEngine;

namespace Assets.Scripts.Character {
    public abstract class ShootingControllerBase : MonoBehaviour {
        [SerializeField] private GameObject _bulletPrefab;
        [SerializeField] private Transform _tipTransform;
        [SerializeField] private Transform _sitTipTransform;
        [SerializeField] private float _cooldown = 1f;
        private bool _isShooting;
        /// <summary>
        /// This flag is changed only through SetBlocked; the AI subclass reads it.
        /// </summary>
        protected bool IsBlocked;

        private float _cooldownTimer;
        private Transform _activeTip;

        public bool IsShooting {
            get { return _isShooting; }
        }

        protected abstract bool GetShoot();
        protected abstract void PlayShotSound();

        protected virtual void Start() {

        }

        /// <summary>
        /// Turning off the component stops Update, and blocking clears IsShooting so it cannot stay
        /// stuck at true.
        /// </summary>
        public void Disable() {
            enabled = false;
            SetBlocked(true);
        }

        public void SetBlocked(bool isBlock) {
            IsBlocked = isBlock;
            if (isBlock) {
                _isShooting = false;
            }
        }

        public void SetTip(bool isSit) {
            _activeTip = isSit ? _sitTipTransform : _tipTransform;
        }

        virtual protected float GetCooldown() {
            return _cooldown;
        }

        protected virtual void Update() {
            // During the cooldown GetShoot is not called, so a player's button press in that time
            // is lost and IsShooting keeps its last value.
            if (_cooldownTimer > 0f) {
                _cooldownTimer -= Time.deltaTime;
                return;
            }
            if (IsBlocked) {
                return;
            }
            if (DialogueManager.ShowingDialog && DialogueManager.IsBlockingInput) {
                return;
            }
            if (LevelAnim.InProgress) {
                return;
            }
            // IsShooting is true only on a frame that fires.
            _isShooting = GetShoot();
            if (_isShooting) {
                Shoot();
            }
        }

        private void Shoot() {
            // With the default cooldown of 1, the shooter fires at most about once per second.
            _cooldownTimer = GetCooldown();
            var bullet = (GameObject)Instantiate(_bulletPrefab, _activeTip.position, _activeTip.rotation);

            // The bullet ignores each enabled collider on the shooter, so it does not hit the
            // shooter as it spawns.
            var colliders = GetComponents<Collider>();
            foreach (var parentCollider in colliders) {
                if (parentCollider.enabled && bullet.collider.enabled) {
                    Physics.IgnoreCollision(parentCollider, bullet.collider);
                }
            }

            // Bullets from an enemy shooter go on the EnemyBullet layer; bullets from any other
            // shooter keep the prefab's layer.
            if (gameObject.layer == LayerMask.NameToLayer(Layers.Enemy)) {
                bullet.layer = LayerMask.NameToLayer(Layers.EnemyBullet);
            }

            var bltScr = bullet.GetComponent<Bullet>();
            bltScr.InitFly();
            PlayShotSound();
        }
    }
}
