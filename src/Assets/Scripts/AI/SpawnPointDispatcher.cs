/*
 * Coordinates the child spawn points of one area: it asks each point to spawn, keeps the Damagable
 * of every enemy they report, and counts the dead ones for kill-triggered points. CleanUp destroys
 * all tracked enemies. It then either resets the points for another round or, when the dead count
 * equals the number of points, marks the area done so later RequestSpawn calls do nothing.
 */
using System;
using System.Collections.Generic;
using Assets.Scripts.Character;
using UnityEngine;

namespace Assets.Scripts.AI
{
    public class SpawnPointDispatcher : MonoBehaviour
    {
        /// <summary>
        /// Starts with an empty handler so raising the event needs no null check.
        /// </summary>
        public event Action OnCleanUp = () => { };

        private SpawnPoint[] _spawnPoints;

        private List<Damagable> _enemies = new List<Damagable>();

        private bool _levelWasCleanedUp;

        void Start()
        {
            // Points are collected here, so a RequestSpawn that arrives before Start returns early
            // on the null array.
            _spawnPoints = GetComponentsInChildren<SpawnPoint>();
            RequestSpawn();
        }

        public void OnEnemySpawned(GameObject enemy)
        {
            _enemies.Add(enemy.GetComponent<Damagable>());
        }

        public int GetKillsCount()
        {
            int killsCount = 0;
            foreach (Damagable damagable in _enemies)
            {
                if (!damagable.Alive)
                {
                    killsCount++;
                }
            }
            return killsCount;
        }

        public bool IsAllKilled()
        {
            int killsCount = 0;
            foreach (Damagable damagable in _enemies)
            {
                if (!damagable.Alive)
                {
                    killsCount++;
                }
            }
            // Example: 3 points and 3 dead enemies count as cleared; only enemies registered since
            // the last CleanUp are counted.
            return killsCount == _spawnPoints.Length;
        }

        public void CleanUp()
        {
            foreach (Damagable damagable in _enemies)
            {
                Destroy(damagable.gameObject);
            }
            // Must run before _enemies.Clear below, which would drop the count to zero.
            if (!IsAllKilled())
            {
                foreach (SpawnPoint spawnPoint in _spawnPoints)
                {
                    spawnPoint.Reset();
                }
            }
            else
            {
                _levelWasCleanedUp = true;
            }
            _enemies.Clear();
        }

        public void RequestSpawn()
        {
            if (_spawnPoints == null)
            {
                return;
            }
            if (_levelWasCleanedUp)
            {
                return;
            }
            foreach (SpawnPoint spawnPoint in _spawnPoints)
            {
                spawnPoint.RequestSpawn();
            }
        }
    }
}
