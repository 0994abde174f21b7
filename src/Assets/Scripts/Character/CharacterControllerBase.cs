/*
 * Shared Rigidbody movement for characters whose subclasses supply horizontal input and jump, sit
 * and stand requests. Update reads those requests and casts rays to set ground and obstacle flags
 * and to queue orders. FixedUpdate then applies force, the speed cap, facing, jumps and the swap
 * between stand and sit colliders. The order flags carry requests from Update to the next physics
 * step, and both methods stop while a blocking dialogue is shown.
 */
using System.Collections;
using UnityEngine;

namespace Assets.Scripts.Character
{
    public abstract class CharacterControllerBase : DisplayableOnCyllinderBase
    {
        [SerializeField]
        private float _moveForce = 365f;
        [SerializeField]
        private float _maxSpeed = 5f;
        [SerializeField]
        private float _jumpForce = 500f;

        /// <summary>
        /// Orders are set in Update and consumed once in FixedUpdate; _isJumpingNow forces
        /// _isGrounded false and is cleared on any frame whose ground ray hits.
        /// </summary>
        private bool _isJumpOrder;
        private bool _isJumpingNow;

        private bool _isStandOrder;
        private bool _isSitOrder;
        
        [SerializeField]
        private bool _isSittingNow;
        [SerializeField]
        private BoxCollider _standCollider;
        [SerializeField]
        private BoxCollider _sitCollider;

        /// <summary>
        /// Layers that the two forward rays treat as obstacles; Ground is added for the upper ray
        /// only when not jumping.
        /// </summary>
        [SerializeField]
        private LayerMask _obstaclesLayerMaks;

        [SerializeField]
        private bool _isGrounded;
        [SerializeField]
        private bool _isObstacle;

        [SerializeField]
        private bool _limitVelocityInIdle;

        [SerializeField]
        private Transform _groundCheck;
        public Transform GroundCheck
        {
            get { return _groundCheck; }
        }

        public float CurrentSpeed
        {
            get { return Mathf.Abs(_rigidbody.velocity.x); }
        }

        public virtual float MaxSpeed
        {
            // During LevelAnim the cap drops to a twentieth, e.g. 5 becomes 0.25.
            get { return LevelAnim.InProgress ? _maxSpeed/20 : _maxSpeed; }
        }

        public bool IsGrounded
        {
            get { return _isGrounded; }
        }

        public bool LimitVelocityInIdle
        {
            set { _limitVelocityInIdle = value; }
        }

        public bool IsSittingNow
        {
            get { return _isSittingNow; }
        }

        public void Disable()
        {
            enabled = false;
        }

        public void Enable()
        {
            enabled = true;
        }

        private void Awake()
        {
            _transform = transform;
            _rigidbody = rigidbody;
        }

        protected virtual void Update()
        {
            if (DialogueManager.ShowingDialog && DialogueManager.IsBlockingInput)
            {
                return;
            }
            // The ray runs from the pivot down by the pivot-to-GroundCheck distance, so only
            // Ground-layer surfaces reaching up to the check point count.
            int layerMask = 1 << LayerMask.NameToLayer(Layers.Ground);

            RaycastHit hit;
            float groundCheckDistance = (GroundCheck.position - _transform.position).magnitude;
            bool isGroundHit = Physics.Raycast(_transform.position, Vector3.down, out hit, groundCheckDistance, layerMask);
             
            // Orders are only taken while grounded, and a jump is refused while sitting or while a
            // stand order is still pending.
            if (IsGrounded)
            {
                if (GetSit() && !IsSittingNow)
                {
                    _isSitOrder = true;
                }
                if (GetStand() && IsSittingNow)
                {
                    _isStandOrder = true;
                }
                if (GetJump() && (!IsSittingNow && !_isStandOrder))
                {
                    _isJumpOrder = true;
                    _isObstacle = false;
                    _isJumpingNow = true;
                }
            }

            // Clearing _isGrounded first means that once the ray misses, the 0.2 s grace below is
            // skipped and a jumping character counts as airborne at once.
            if (_isJumpingNow)
            {
                _isGrounded = false;
            }
            if (isGroundHit)
            {
                _isJumpingNow = false;
            }

            // Walking off an edge keeps the character grounded for 0.2 s through SetUngrounded, so
            // orders can still be taken briefly.
            if (!isGroundHit && IsGrounded)
            {
                StartCoroutine(SetUngrounded());
            }
            else
            {
                _isGrounded = isGroundHit;
            }

            _isObstacle = false;

            // The normal is only meaningful after a hit; with no hit it is zero, so slopes and
            // missing ground both skip the obstacle rays and leave _isObstacle false.
            bool isOnFloorNow = Mathf.Approximately(Vector3.Dot(hit.normal, Vector3.up), 1);
         
            if (isOnFloorNow)
            {
                int checkMask = _obstaclesLayerMaks;
                Vector3 direction = transform.right;
                // The lower ray starts 80% of the way from pivot to GroundCheck and tests obstacle
                // layers only; if it hits, the upper ray at 20% is skipped.
                Vector3 groundPos = Vector3.Lerp(_transform.position, GroundCheck.position, 0.8f);
                _isObstacle = Physics.Raycast(
                    groundPos, direction, .85f, checkMask
                    );
                if (_isObstacle)
                {
                    return;
                }
                // While jumping, ground ahead at body height does not set _isObstacle.
                if (!_isJumpingNow)
                {
                    checkMask |= 1 << LayerMask.NameToLayer(Layers.Ground);
                }
                Vector3 bodyPos = Vector3.Lerp(_transform.position, GroundCheck.position, 0.2f);
                _isObstacle = Physics.Raycast(
                    bodyPos, direction, .85f,checkMask
                    );
            }
        }

        

        private IEnumerator SetUngrounded()
        {
            yield return new WaitForSeconds(0.2f);
            _isGrounded = false;
        }

        void OnDrawGizmos()
        {
            if (GroundCheck == null || _transform == null)
            {
                return;
            }
            Gizmos.color = Color.red;
            Gizmos.DrawLine(transform.position, rigidbody.velocity + transform.position);
        }

        void OnGUI()
        {
        }

        void FixedUpdate()
        {
            if (DialogueManager.ShowingDialog && DialogueManager.IsBlockingInput)
            {
                return;
            }
            var horizontal = GetHorizontalInput();

            // Against an obstacle, input adds no force and only velocity toward the facing side is
            // zeroed, so motion away from it is kept; a pending jump order bypasses this block.
            if (_isObstacle && !_isJumpOrder)
            {
                Vector3 velocity = _rigidbody.velocity;
                if (!Mathf.Approximately(velocity.x, 0))
                {
                    if (Mathf.Approximately(Mathf.Sign(velocity.x), Mathf.Sign(transform.right.x))) // facing the obstacle 
                    {
                        velocity.x = 0;
                        _rigidbody.velocity = velocity;
                    }
                }
            }
            else
            {
                if (Mathf.Abs(horizontal) > 0)
                {
                    // Any horizontal input while sitting queues a stand order, which is applied at
                    // the end of this same step.
                    _rigidbody.AddForce(Vector3.right * horizontal * _moveForce);
                    if (IsSittingNow)
                    {
                        _isStandOrder = true;
                    }
                }
                if (Mathf.Abs(_rigidbody.velocity.x) > MaxSpeed)
                {
                    // Clamps only x, e.g. with MaxSpeed 5 a velocity of -7 becomes -5; the
                    // two-argument Vector3 also sets z to 0.
                    _rigidbody.velocity = new Vector3(Mathf.Sign(_rigidbody.velocity.x) * MaxSpeed, _rigidbody.velocity.y);
                }
            }

            // Facing follows the sign of the input, not the velocity, so zero input keeps the
            // current facing.
            if (horizontal > 0 && !_facingRight)
                Flip();
            else if (horizontal < 0 && _facingRight)
                Flip();

            // Clearing the order here makes the jump force apply once per request.
            if (_isJumpOrder)
            {
                _isJumpingNow = true;
                _isJumpOrder = false;
                _rigidbody.AddForce(new Vector3(0, _jumpForce, 0));
            }

            if (_isSitOrder)
            {
                // Sitting swaps the tall collider for the sit collider, and standing below
                // reverses it; both happen only in the physics step.
                _isSittingNow = true;
                _isSitOrder = false;
                _standCollider.enabled = false;
                _sitCollider.enabled = true;
            }

            if (_isStandOrder)
            {
                _isSittingNow = false;
                _isStandOrder = false;
                _standCollider.enabled = true;
                _sitCollider.enabled = false;
            }
        }

        /// <summary>
        /// Input hooks read by Update and FixedUpdate; the sign of GetHorizontalInput sets the
        /// direction and its size scales _moveForce.
        /// </summary>
        protected abstract float GetHorizontalInput();
        protected abstract bool GetJump();
        protected abstract bool GetSit();
        protected abstract bool GetStand();
    }
}
