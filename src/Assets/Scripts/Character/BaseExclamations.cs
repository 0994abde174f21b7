/*
 * Base for components that react to a Damagable on the same object: it hooks the subclass's hit
 * and death handlers in Start and unhooks them when the object is destroyed.
 */
using UnityEngine;

namespace Assets.Scripts.Character
{
    public abstract class BaseExclamations : MonoBehaviour
    {
        private Damagable _damagable;

        private void Start()
        {
            _damagable = GetComponent<Damagable>();
            _damagable.OnHit += PlayHit;
            _damagable.OnDeath += PlayDeath;
        }

        private void OnDestroy()
        {
            _damagable.OnHit -= PlayHit;
            _damagable.OnDeath -= PlayDeath;
        }

        protected abstract void PlayHit();
        protected abstract void PlayDeath();
    }
}
