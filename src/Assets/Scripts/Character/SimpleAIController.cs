/*
 * Enemy movement driven by patrol points along x and by timed sitting and standing.
 * GetHorizontalInput walks toward the current point. On arrival it pauses and then switches
 * between points 0 and 1, or, when there is a single forced-walk point, it stops for good. When
 * alerted, a two-point patroller stops and every enemy turns to face the player. It then
 * alternates sitting and standing on random timers through the _changePos flag.
 */
using System.Collections;
using UnityEngine;

namespace Assets.Scripts.Character {
    public class SimpleAIController : CharacterControllerBase {
        [SerializeField] private float _patrolRadius;
        [SerializeField] private float _patrolPauseBetweenPoints;
        [SerializeField] private float _forceWalkDist;
        [SerializeField] private float _standTime;
        [SerializeField] private float _standTimeDispersion;
        [SerializeField] private float _sitTime;
        [SerializeField] private float _sitTimeDispersion;
        [SerializeField] private bool _isCanShootWhileSitting;

        private EnemyDetection _enemyDetection;

        private float[] _patrolPoints;
        private int _patrolPointIdx;
        private float _sitOrStandTimer;
        private bool _isSwitchingPoint;
        private bool _changePos;

        public bool IsCanShootWhileSitting {
            get { return _isCanShootWhileSitting; }
        }

        protected override void Start() {
            base.Start();
            _enemyDetection = GetComponent<EnemyDetection>();
        }

        /// <summary>
        /// Overwrites the serialized values and builds patrol points from the current x: a radius
        /// of 3 at x=10 gives [7,13]. A nonzero forceWalkDist replaces them with a single point, so
        /// 4 at x=10 gives [6] and positive values walk left. With both at zero, _patrolPoints
        /// keeps its previous value.
        /// </summary>
        public void Init(float patrolRadius, float pauseBetweenPoints, float forceWalkDist, float standTime, float standTimeDispersion, float sitTime, float sitTimeDispersion, bool isCanShootWhileSitting) {
            _patrolRadius = patrolRadius;
            _forceWalkDist = forceWalkDist;
            _standTime = standTime;
            _standTimeDispersion = standTimeDispersion;
            _sitTime = sitTime;
            _sitTimeDispersion = sitTimeDispersion;
            _isCanShootWhileSitting = isCanShootWhileSitting;
            _patrolPauseBetweenPoints = pauseBetweenPoints;
            if (_patrolRadius > 0f) {
                _patrolPoints = new[]
                {
                    _transform.position.x - _patrolRadius,
                    _transform.position.x + _patrolRadius
                };
            }
            if (Mathf.Abs(_forceWalkDist) > 0f) {
                _patrolPoints = new[] { _transform.position.x - _forceWalkDist };
            }
            _sitOrStandTimer = Random.Range(_standTime, _standTime + _standTimeDispersion);
        }

        protected override float GetHorizontalInput() {
            if (_patrolPoints == null) return 0f;
            // Being alerted stops only a two-point patrol; a single forced-walk point is still
            // walked to.
            if (_enemyDetection.IsAlerted && _patrolPoints.Length > 1) return 0f;
            // Index -1 marks a forced walk that has finished.
            if (_patrolPointIdx < 0 || _patrolPointIdx >= _patrolPoints.Length) return 0f;
            var moveDist = transform.position.x - _patrolPoints[_patrolPointIdx];
            // Being within 0.1 units counts as arriving.
            if (Mathf.Abs(moveDist) < 0.1f) {
                // The !_isSwitchingPoint checks stop a new coroutine from starting on every frame
                // spent waiting at the point.
                if (_patrolPointIdx == 0 && !_isSwitchingPoint) {
                    if (_patrolPoints.Length == 1) _patrolPointIdx = -1;
                    else StartCoroutine(ChangePatrolPoint(1));
                }
                if (_patrolPointIdx == 1 && !_isSwitchingPoint) {
                    StartCoroutine(ChangePatrolPoint(0));
                }
                return 0f;
            }
            // A forced walk moves at 1.5 and a patrol at 0.5. For example, at x=8 heading for 13,
            // moveDist is -5 and the result is +0.5, which moves right.
            var speed = _patrolPoints.Length == 1 ? 1.5f : 0.5f;
            return -Mathf.Sign(moveDist) * speed;
        }

        /// <summary>
        /// The guard and the flag make sure only one switch runs at a time, and the index changes
        /// only after the pause.
        /// </summary>
        IEnumerator ChangePatrolPoint(int newIdx) {
            if (_isSwitchingPoint) yield break;
            _isSwitchingPoint = true;
            yield return new WaitForSeconds(_patrolPauseBetweenPoints);
            _patrolPointIdx = newIdx;
            _isSwitchingPoint = false;
        }

        protected override bool GetJump() {
            return false;
        }

        protected override bool GetSit() {
            // _changePos is raised only on the frame the timer fires, so GetSit or GetStand
            // answers true depending on the current posture.
            return _changePos && !IsSittingNow;
        }

        protected override bool GetStand() {
            return _changePos && IsSittingNow;
        }

        protected override void Update() {
            base.Update();
            // The enemy turns whenever it is alerted and the player is not in front.
            if (_enemyDetection.IsAlerted && !_enemyDetection.IsPlayerInFront) {
                Flip();
            }
            if (!_enemyDetection.IsAlerted) return;
            _changePos = false;
            _sitOrStandTimer -= Time.deltaTime;
            // A sitting enemy sets a timer for how long it will stand, and a standing one sets a
            // timer for how long it will sit; for example, sitTime 2 with dispersion 1 gives 2 to
            // 3 seconds. A time of zero turns that switch off, and the timer then stays expired.
            if (_sitOrStandTimer <= 0f) {
                if (IsSittingNow && _standTime > 0f) {
                    _sitOrStandTimer = Random.Range(_standTime, _standTime + _standTimeDispersion);
                    _changePos = true;
                }
                else if (!IsSittingNow && _sitTime > 0f) {
                    _sitOrStandTimer = Random.Range(_sitTime, _sitTime + _sitTimeDispersion);
                    _changePos = true;
                }
            }
        }
    }
}
