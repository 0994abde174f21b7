/*
 * Decides when an enemy notices the player, setting IsAlerted and showing its alarm sign on the
 * first alert. Each frame it checks that the player is ahead along the enemy's right axis, within
 * _distance, and inside a vertical band around the enemy. It then casts a ray forward and alerts
 * if the first collider hit is on the Player layer. Being hit also alerts the enemy and resets its
 * reaction time. Init lets a spawner replace the serialized ranges after instantiation.
 */
using UnityEngine;
using Assets.Scripts;
using Assets.Scripts.AI;
using Assets.Scripts.Character;


public class EnemyDetection : MonoBehaviour
{
    [SerializeField]
    private AlarmSign _alarmSign;
    [SerializeField]
    private float _boxSize;

    [SerializeField]
    private float _distance;
    [SerializeField]
    private float _offset;
    [SerializeField]
    private float _reactionTime;
    [SerializeField]
    private float _raycastHeight;
    private Damagable _damagable;

    private CharacterControllerBase _characterController;
    private Transform _player;
    private Transform _transform;
    /// <summary>
    /// Squared range, compared against sqrMagnitude so no square root is needed.
    /// </summary>
    private float _sqrDistance;

    private bool _isOnDistance;
    private bool _isInBox;

    private bool _isAlerted;

    public bool IsAlerted
    {
        get { return _isAlerted; }
        set
        {
            // The sign shows only on a change from false to true; setting false, or true again,
            // just stores the value.
            if (!IsAlerted && value)
            {
                _alarmSign.Show();
            }
            _isAlerted = value;
        }
    }

    void Start()
    {
        _player = GameObject.FindGameObjectWithTag(Tags.Player).transform;
        _transform = transform;
        _damagable = GetComponent<Damagable>();
        _damagable.OnHit += OnHit;
        _sqrDistance = _distance * _distance;
        _characterController = GetComponent<CharacterControllerBase>();
    }

    public void Init(float boxSize, float distance, float offset, float reactionTime)
    {
        _boxSize = boxSize;
        _distance = distance;
        _offset = offset;
        _reactionTime = reactionTime;
        // A spawner calls Init right after instantiating, before Start runs, so the square is
        // computed here and again in Start from the same _distance.
        _sqrDistance = _distance * _distance;
    }

    private void OnDestroy()
    {
        _damagable.OnHit -= OnHit;
    }

    private void OnHit()
    {
        // The handler removes itself, so only the first hit sets the fixed 0.5 s reaction time and
        // the alert; the removal in OnDestroy then does nothing.
        _damagable.OnHit -= OnHit;
        _reactionTime = 0.5f;
        IsAlerted = true;
    }

    void Update()
    {
        if (!_damagable.Alive && _alarmSign.IsEnabled)
        {
            // Only the sign is turned off here.
            _alarmSign.ForceHide();
        }
        if (_player != null)
        {
            if (IsPlayerInFront)
            {

                _isOnDistance = (_player.position - _transform.position).sqrMagnitude <= _sqrDistance;

                // Example: enemy at y 0, _offset 0.36 and _boxSize 0.88 give enemyTop 0.36, which
                // is inside the band when the player's y lies between -0.52 and 1.24.
                float enemyTop = _transform.position.y + _offset;
                float playerY = _player.position.y;
                bool topCheck = enemyTop < playerY + _boxSize;
                bool botCheck = enemyTop > playerY - _boxSize;
                _isInBox = topCheck && botCheck;

                if (_isOnDistance && _isInBox)
                {
                    // The ray starts at the enemy's position plus GroundCheck's local offset,
                    // raised by _raycastHeight; only the first collider is checked, so anything in
                    // between blocks the alert.
                    Vector3 origin = transform.position + _characterController.GroundCheck.localPosition;
                    origin.y += _raycastHeight;
                    RaycastHit info;
                    if (Physics.Raycast(origin, transform.right,out info, _distance))
                    {

                        if (info.collider.gameObject.layer == LayerMask.NameToLayer(Layers.Player))
                        {
                            IsAlerted = true;
                        }
                    }
                }

            }
        }
    }

    public bool IsPlayerInSight
    {
        get
        {
            // Holds the values from the last Update in which the player was in front; they are not
            // cleared when the player moves behind.
            return _isInBox && _isOnDistance;
        }
    }

    public bool IsPlayerInFront
    {
        get
        {
            // A positive dot with the right axis means the player is on the side the enemy faces,
            // at any distance.
            return Vector3.Dot(_player.position - _transform.position, transform.right) > 0;
        }
    }

    public float ReactionTime
    {
        get { return _reactionTime;}
    }

    void OnGUI()
    {
    }

    void OnDrawGizmos()
    {
        if (_characterController == null)
        {
            return;
        }
        // Editor lines for the top and bottom of the band and the sight ray, drawn only once Start
        // has set _characterController.
        Vector3 topPos = transform.position + Vector3.up * (_boxSize + _offset);
        Gizmos.DrawLine(topPos, topPos + transform.right * _distance);

        Vector3 bottomPos = transform.position - Vector3.up * (_boxSize - _offset);
        Gizmos.DrawLine(bottomPos, bottomPos + transform.right * _distance);

        Gizmos.color = Color.green;
        Vector3 raycastPos = transform.position + _characterController.GroundCheck.localPosition;
        raycastPos.y += _raycastHeight;
        Gizmos.DrawLine(raycastPos, transform.right * _distance + raycastPos);
    }
}
