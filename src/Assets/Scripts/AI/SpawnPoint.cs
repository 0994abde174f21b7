/*
 * Builds one enemy from a resource, places it against this point, hands the point's tuning values
 * to the enemy's AI and detection components, and registers it with the SpawnPointDispatcher on
 * the parent. RequestSpawn starts spawning when _killsCount is zero; otherwise Update polls the
 * dispatcher's kill count. Either path can go through a delayed coroutine. _isSpawned and
 * _isAwaitingRespawn keep each point to one enemy until Reset clears them.
 */
using System.Collections;
using Assets.Scripts.Character;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Assets.Scripts.AI
{
    /// <summary>
    /// Spawns one enemy from the "SimpleEnemy" resource, either on request or after the dispatcher
    /// reports at least _killsCount kills.
    /// </summary>
    public class SpawnPoint : MonoBehaviour
    {
        [SerializeField]
        private float _spawnDelay;

        /// <summary>
        /// A value above zero makes the point wait for that many dead enemies instead of spawning
        /// on request.
        /// </summary>
        [SerializeField]
        private int _killsCount;
        [SerializeField]
        private float _killsDelay;

        [SerializeField]
        private float _patrolRadius;
        [SerializeField]
        private float _patrolPauseBetweenPoints = 2f;
        [SerializeField]
        private float _standTime = 2f;
        [SerializeField]
        private float _standTimeDispersion = 3f;
        [SerializeField]
        private float _sitTime = 3f;
        [SerializeField]
        private float _sitTimeDispersion =  4f;
        /// <summary>
        /// _boxSize, _distance, _offset and _reactionTime go to EnemyDetection.Init; the patrol,
        /// stand and sit values above go to SimpleAIController.Init.
        /// </summary>
        [SerializeField]
        private float _boxSize = 0.88f;

        [SerializeField]
        private float _distance = 9.5f;
        [SerializeField]
        private float _offset = 0.36f;
        [SerializeField]
        private float _reactionTime = 0.5f;
        [SerializeField]
        private float _forceWalkDist;
        
        [SerializeField]
        private bool _canShootWhileSitting = true;

        private bool _isSpawned;
        private bool _isAwaitingRespawn;
        private SpawnPointDispatcher _dispatcher;

        public bool IsSpawned
        {
            get { return _isSpawned; }
        }

        private void Awake()
        {
            // Precondition: the direct parent carries the SpawnPointDispatcher that this point
            // registers enemies with and reads kill counts from.
            _dispatcher = transform.parent.GetComponent<SpawnPointDispatcher>();
        }

        public void RequestSpawn()
        {
            // The point is activated even when it will not spawn now, so its Update can keep
            // polling kills.
            gameObject.SetActive(true);

            if (_killsCount > 0)
            {
                return;
            }
            // Example: _spawnDelay 2 spawns two seconds after the request; 0 spawns within this
            // call.
            if (_spawnDelay > 0)
            {
                StartCoroutine(SpawnWithDelay(_spawnDelay));
            }
            else
            {
                Spawn();
            }
        }

        private void Spawn()
        {
            // Stops a second request, or a kill trigger on a point that has already spawned, from
            // creating a second enemy.
            if (IsSpawned)
            {
                return;
            }
            _isSpawned = true;

            Object prefab = Resources.Load("SimpleEnemy");
            GameObject enemy = (GameObject)Instantiate(prefab);
            Transform checkPos = enemy.GetComponent<CharacterControllerBase>().GroundCheck;
            // Subtracting the GroundCheck local offset shifts the pivot so the check child sits
            // near this point: a check at local (0,-1,0) puts the pivot one unit above it.
            enemy.transform.position = transform.position - checkPos.localPosition;
            enemy.transform.localScale = Vector3.one;
            enemy.transform.rotation = transform.rotation;

            SimpleAIController controller = enemy.GetComponent<SimpleAIController>();
            controller.Init(_patrolRadius, _patrolPauseBetweenPoints,
                _forceWalkDist,_standTime,
                _standTimeDispersion, _sitTime, _sitTimeDispersion, _canShootWhileSitting); 
            EnemyDetection detection = enemy.GetComponent<EnemyDetection>();
            detection.Init(_boxSize, _distance, _offset, _reactionTime);

            // Registering lets the dispatcher count this enemy's death toward kill thresholds and
            // destroy it in CleanUp.
            _dispatcher.OnEnemySpawned(enemy);
        }

        private IEnumerator SpawnWithDelay(float delay)
        {
            // Stops a second coroutine from starting while one is waiting, which is what ends the
            // per-frame retriggering in Update once the threshold is met.
            if (_isAwaitingRespawn)
            {
                yield break;
            }
            _isAwaitingRespawn = true;
            yield return new WaitForSeconds(delay);
            Spawn();
        }

        private void Update()
        {
            // Polls each frame; once the dispatcher reports enough dead enemies, the point spawns
            // either at once or after _killsDelay.
            if (!_isAwaitingRespawn && _killsCount > 0)
            {
                // At-least, so kills that come in the same frame and step past the count still spawn.
                if (_dispatcher.GetKillsCount() >= _killsCount)
                {
                    if (_killsDelay > 0)
                    {
                        StartCoroutine(SpawnWithDelay(_killsDelay));
                    }
                    else
                    {
                        // With no delay, _isAwaitingRespawn is never set, so Spawn's _isSpawned
                        // guard is what turns the later calls from this branch into no-ops.
                        Spawn();
                    }
                }
            }
        }

        /// <summary>
        /// Clears both flags and cancels a pending delayed spawn so the point can spawn again; it
        /// neither deactivates the object nor removes an enemy already spawned.
        /// </summary>
        public void Reset()
        {
            _isSpawned = false;
            _isAwaitingRespawn = false;
            StopAllCoroutines();
        }
    }
}
