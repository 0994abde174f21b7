/*
 * Holds a character's hit points and raises OnHit and OnDeath as damage arrives. Hit pushes the
 * rigidbody, lowers health, spawns a hit or kill effect above the mapped cylinder position, and
 * can start an invulnerability window. Heal raises health up to the maximum. A dead object ignores
 * both calls, so OnDeath is raised once.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Assets.Scripts.Character
{
    public class Damagable : MonoBehaviour
    {
        /// <summary>
        /// Empty default handlers let both events be raised without null checks.
        /// </summary>
        public event Action OnDeath  = () => { };
        public event Action OnHit = () => { };

        [SerializeField]
        private GameObject _killEffect;

        [SerializeField]
        private GameObject _hitPrefab;

        [SerializeField]
        private int _maxHealth;

        [SerializeField]
        private CyllinderMapper _cyllinderMapper;

        private int _hp;

        public int Health
        {
            get { return Hp; }
        }

        private bool _isInvulnerable;
        private float _invulnerabilityTime;

        public bool Alive
        {
            get { return Hp > 0; }
        }

        public float InvulnerabilityTime
        {
            get { return _invulnerabilityTime; }
            set { _invulnerabilityTime = value; }
        }

        public int Hp
        {
            get { return _hp; }
        }

        void Start()
        {
            // Health is filled in Start, so before then Alive is false and Hit does nothing.
            _hp = _maxHealth;
        }

        public void Hit(int amount, Vector3 impulse)
        {
            if (!Alive || _isInvulnerable)
            {
                return;
            }
            // The impulse and OnHit come before health drops, so OnHit handlers still see the old
            // Hp.
            rigidbody.AddForce(impulse, ForceMode.Impulse);
            OnHit();

            _hp -= amount;
            // Example: 3 hp hit for 5 gives -2, which is set to 0 before OnDeath is raised.
            if (Hp <= 0)
            {
                _hp = 0;
                SpawnEffect(_killEffect);
                OnDeath();
            }
            else
            {
                SpawnEffect(_hitPrefab);
                // A positive _invulnerabilityTime makes later hits be ignored for that many
                // seconds; zero lets every hit count.
                if (_invulnerabilityTime > 0)
                {
                    StartCoroutine(MakeInvulnerable());
                }
            }
        }

        private void SpawnEffect(GameObject effect)
        {
            if (effect != null)
            {
                Instantiate(effect, _cyllinderMapper.PositionOnCylinder + Vector3.up * 2, Quaternion.identity);
            }
        }

        private IEnumerator MakeInvulnerable()
        {
            _isInvulnerable = true;
            yield return new WaitForSeconds(_invulnerabilityTime);
            _isInvulnerable = false;
        }

        public void Heal(int amount)
        {
            if (!Alive)
            {
                return;
            }
            _hp += amount;
            // Example: max 10, hp 8 and heal 5 give 13, clamped to 10.
            _hp = Mathf.Clamp(Hp, 0, _maxHealth);
        }
    }
}
