/*
 * Turns player input into jump, sit, stand and horizontal movement, giving neutral values once the
 * Damagable is dead. A half-second timer counted down in Update throttles jumps. While a LevelAnim
 * transition runs, the shared LevelAnim.Direction replaces the horizontal axis. With a
 * CyllinderMapper assigned, Update also wraps local x into the platform length.
 */
using Assets.Scripts.Character;
using UnityEngine;

namespace Assets.Scripts.Character
{
    /// <summary>
    /// Class PlayerController
    /// Controls player reactions to user input
    /// (click jump/sit etc.)
    /// </summary>
    public class PlayerController : CharacterControllerBase
    {
        [SerializeField] private CyllinderMapper _cyllinder; // If cyllinder and cyllinder setup, then play on cyllinder

        /// <summary>
        /// For hit/frags processing
        /// </summary>
        private Damagable _damagable;

        /// <summary>
        /// Jump spam prevention
        /// </summary>
        private float _antiSpamTimer = -1f;

        #region Start
        protected override void Start()
        {
            base.Start();
            _damagable = GetComponent<Damagable>();
            _damagable.InvulnerabilityTime = 1f;
            Application.targetFrameRate = 60;
        }
        #endregion

        #region Character movement
        protected override bool GetJump()
        {
            // The timer starts at -1, so the first jump is allowed; after each jump, jumps stay
            // refused for 0.5 s until the timer falls to zero.
            if (_antiSpamTimer > float.Epsilon || IsSittingNow || !_damagable.Alive) {
                return false;
            }

            if (Input.GetButtonDown("Jump")) {
                _antiSpamTimer = 0.5f;
                return true;
            }

            return false;
        }

        protected override bool GetSit()
        {
            if (!_damagable.Alive) {
                return false;
            }
            return Input.GetAxisRaw("Vertical") < 0;
        }
        protected override bool GetStand()
        {
            if (!_damagable.Alive) {
                return false;
            }
            return Input.GetAxisRaw("Vertical") > 0 && IsSittingNow;
        }
        #endregion

        #region Cyllinder movement
        protected override float GetHorizontalInput()
        {
            if (!_damagable.Alive) {
                return 0f;
            }
            // During a level transition the movement comes from the integer direction set by the
            // scene switch, regardless of the keys held.
            return LevelAnim.InProgress ? LevelAnim.Direction : Input.GetAxis("Horizontal");
        }
        #endregion

        protected override void Update()
        {
            base.Update();
            // Counting stops once the timer reaches -1; at 60 fps, 0.5 falls about 0.0167 per
            // frame, crosses zero after about 30 frames and stops just below -1.
            if (_antiSpamTimer > -1f)
            {
                _antiSpamTimer -= Time.deltaTime;
            }

            if (_cyllinder == null) {
                return;
            }

            // Only one platform length is wrapped per frame: with length 10, x = 10.3 becomes 0.3
            // and x = -0.2 becomes 9.8.
            if (transform.localPosition.x > _cyllinder._levelSetup.PlatformLength())
            {
                // has travelled one round
                transform.localPosition = new Vector3(transform.localPosition.x - _cyllinder._levelSetup.PlatformLength(),
                                                      transform.localPosition.y,
                                                      transform.localPosition.z);
            }
            else if (transform.localPosition.x < 0)
            {
                transform.localPosition = new Vector3(transform.localPosition.x + _cyllinder._levelSetup.PlatformLength(),
                                                      transform.localPosition.y, 
                                                      transform.localPosition.z);
            }
        }
    }
}
