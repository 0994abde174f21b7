/*
 * Enemy shooting that fires bursts from randomly chosen AIStrike patterns while EnemyDetection
 * reports the player alerted, in front and in sight. base.Update runs first and calls GetShoot,
 * which uses the _shootOrder set during the previous frame. Then this Update clears the order and
 * may set a new one for the next frame. After the player is first seen, a reaction delay has to
 * pass before _isCanShoot turns on, and nothing here turns it off again. When a pattern completes,
 * a new one is chosen at random and a random pause follows.
 */
using System.Collections;
using Assets.Scripts.AI;
using Assets.Scripts.CharState;
using UnityEngine;

namespace Assets.Scripts.Character {
    public class ShootingControllerAI : ShootingControllerBase {
        private EnemyDetection _enemyDetection;
        [SerializeField] private float _strikePatternDelay;
        [SerializeField] private float _strikePauseMin;
        [SerializeField] private float _strikePauseMax;
        [SerializeField] private GameObject _shotSounds;

        [SerializeField]
        private AIStrike[] _strikes;
        private int _currentStrikeIdx;

        private bool _isCanShoot;
        private bool _shootOrder;

        private AudioSource[] _shotSoundBank;

        protected float _strikePauseTimer;

        /// <summary>
        /// A zero cooldown leaves the fire rate to the strike patterns and the pauses between them.
        /// </summary>
        override protected float GetCooldown() {
            return 0f;
        }

        private bool _isAwaiting;

        protected override void Start() {
            base.Start();
            _enemyDetection = GetComponent<EnemyDetection>();
            // Every pattern gets the same delay from the inspector.
            foreach (var aiStrike in _strikes) {
                aiStrike.DelayValue = _strikePatternDelay;
            }
            _shotSoundBank = _shotSounds.GetComponents<AudioSource>();
        }

        protected override bool GetShoot() {
            // The order is consumed whether or not it is used, so an order that fails the checks
            // does not carry into a later frame.
            var result = _shootOrder && _isCanShoot && _enemyDetection.IsPlayerInFront && _enemyDetection.IsPlayerInSight;
            _shootOrder = false;
            return result;
        }

        protected override void PlayShotSound() {
            var clip = _shotSoundBank[Random.Range(0, _shotSoundBank.Length)];
            clip.Play();
        }

        protected override void Update() {
            base.Update();
            if (_enemyDetection.IsPlayerInSight) {
                // A coroutine is started on every frame the player is in sight, but AwaitReaction
                // exits at once if it is already waiting or shooting is already allowed, so only
                // one wait runs.
                if (_enemyDetection.ReactionTime > 0f) {
                    StartCoroutine(AwaitReaction());
                } else {
                    _isCanShoot = true;
                }
            }
            _shootOrder = false;
            // While not alerted, the strike patterns make no progress and the current pattern
            // keeps its state.
            if (!_enemyDetection.IsAlerted) return;
            // The pause between patterns counts down here, and pattern logic is skipped until it
            // runs out.
            if (_strikePauseTimer > 0f) {
                _strikePauseTimer -= Time.deltaTime;
                return;
            }
            // AIStrike.Update's return value becomes the order that the next base.Update consumes.
            if (_isCanShoot && _enemyDetection.IsPlayerInFront && _enemyDetection.IsPlayerInSight && !IsBlocked) {
                _shootOrder = _strikes[_currentStrikeIdx].Update();
            }
            else {
                _strikes[_currentStrikeIdx].Reset();
                _currentStrikeIdx = Random.Range(0, _strikes.Length);
            }

            // A finished pattern starts a pause drawn from _strikePauseMin to _strikePauseMax; for
            // example, min 0.5 and max 2 give a pause anywhere in that range.
            if (_strikes[_currentStrikeIdx].IsComplete()) {
                _strikes[_currentStrikeIdx].Reset();
                _currentStrikeIdx = Random.Range(0, _strikes.Length);
                _strikePauseTimer = Random.Range(_strikePauseMin, _strikePauseMax);
            }
        }

        IEnumerator AwaitReaction() {
            if (_isAwaiting || _isCanShoot) { yield break; }
            _isAwaiting = true;
            yield return new WaitForSeconds(_enemyDetection.ReactionTime);
            _isCanShoot = true;
        }
    }
}
