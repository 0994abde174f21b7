/*
 * Each frame maps the character controller's state to an animator state and decides whether
 * shooting is blocked. Ladder overrides everything. Speed above _runAnimThreshold gives Run with
 * shooting blocked. Otherwise the character idles or shoots, standing or sitting, and shooting is
 * blocked while airborne, and also while sitting for an AI that may not shoot sitting. All three
 * components are fetched from the same object in Awake.
 */
using Assets.Scripts.Character;
using UnityEngine;

namespace Assets.Scripts.CharState
{
    public class CharacterAnimationConnector : MonoBehaviour
    {
        [SerializeField]
        private float _runAnimThreshold;

        private CharacterControllerBase _controller;
        private ShootingControllerBase _shootingController;
        private CharacterAnimator _animator;

        /// <summary>
        /// Set from outside; while true, the ladder state and a shooting block are forced every
        /// frame.
        /// </summary>
        public bool IsLadder { get; set; }

        private void Awake()
        {
            _animator = GetComponent<CharacterAnimator>();
            _controller = GetComponent<CharacterControllerBase>();
            _shootingController = GetComponent<ShootingControllerBase>();
        }

        public void Disable()
        {
            enabled = false;
        }

        private CharacterState GetIdleState
        {
            get { return _controller.IsSittingNow ? CharacterState.Sit : CharacterState.Idle; }
        }

        private CharacterState GetShootState
        {
            get { return _controller.IsSittingNow ? CharacterState.SitShoot : CharacterState.Shoot; }
        }

        void Update()
        {
            if (IsLadder)
            {
                _shootingController.SetBlocked(true);
                _animator.ChangeState(CharacterState.Ladder);
                return;
            }

            if (_controller.CurrentSpeed > _runAnimThreshold)
            {
                _shootingController.SetBlocked(true);
                _animator.ChangeState(CharacterState.Run);
            }
            else
            {
                // The AI branch below may call SetBlocked again in the same frame and overwrite
                // this value, so it must stay after this line.
                _shootingController.SetBlocked(!_controller.IsGrounded);
                
                _shootingController.SetTip(_controller.IsSittingNow);
                var ai = _controller as SimpleAIController;
                if (ai !=null)
                {
                    
                    if (!ai.IsCanShootWhileSitting)
                    {
                        _shootingController.SetBlocked(!_controller.IsGrounded || _controller.IsSittingNow);
                    }
                }

                if (_shootingController.IsShooting)
                {
                    _animator.ChangeState(GetShootState);
                }
                else
                {
                    _animator.ChangeState(GetIdleState);
                }
            }
        }
    }
}
