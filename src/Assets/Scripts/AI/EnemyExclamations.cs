/*
 * Plays enemy hit and death sounds, each picked at random from a group of AudioSources, and holds
 * the death sound back until the body has tipped over. Awake indexes every object in _exclamations
 * by its name. The lookups "HitSounds" and "DeathSounds" therefore need objects with exactly those
 * names.
 */
using System.Collections.Generic;
using Assets.Scripts.Character;
using UnityEngine;

namespace Assets.Scripts.AI {
    public class EnemyExclamations : BaseExclamations {
        [SerializeField] private GameObject[] _exclamations;

        private Dictionary<string,AudioSource[]> _soundBank;
        private bool _checkDeath;

        /// <summary>
        /// Dictionary.Add throws when two entries share a name.
        /// </summary>
        void Awake() {
            _soundBank = new Dictionary<string, AudioSource[]>();
            foreach (var exclamation in _exclamations) {
                _soundBank.Add(exclamation.name,exclamation.GetComponents<AudioSource>());
            }
        }
        protected override void PlayHit() {
            var sound = GetSound("HitSounds");
            sound.Play();
        }

        protected override void PlayDeath() {
            // This only raises a flag, and Update plays the sound later.
            _checkDeath = true;
        }

        private AudioSource GetSound(string id) {
            var clips = _soundBank[id];
            // With integer arguments Random.Range leaves out the upper bound, so the index runs
            // from 0 to Length-1; an empty group has no valid index.
            return clips[Random.Range(0,clips.Length)];
        }

        void Update() {
            if(_checkDeath) {
                var dotUp = Vector3.Dot(transform.up,Vector3.up);
                // The dot product is 1 when the body is upright and 0 when it lies on its side. At
                // 0.1 or less, which is a tilt of about 84 degrees or more, the sound plays once
                // and the flag clears.
                if (dotUp <= 0.1f) {
                    _checkDeath = false;
                    var sound = GetSound("DeathSounds");
                    sound.Play();
                }
            }
        }
    }
}
