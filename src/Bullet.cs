/*
 * Moves a bullet in a straight line along its right axis until it comes within one unit of its
 * target or hits a non-trigger collider, then destroys itself and its visual. A trail renderer is
 * detached so it can fade out on its own. InitFly must run before Update moves the bullet, because
 * it sets the target.
 */
using Assets.Scripts.Character;
using UnityEngine;

public class Bullet : DisplayableOnCyllinderBase
{
    [SerializeField] private GameObject _muzzlePrefab;
    [SerializeField] private float _speed;
    [SerializeField] private TrailRenderer _trail;
    [SerializeField] private float _travelDistance = 1;

    private Vector3 _target;

    public void InitFly()
    {
        _facingRight = false;
        // The target is _travelDistance along only the x part of the right axis, with y and z
        // kept, so the bullet flies horizontally.
        _target = new Vector3(transform.position.x + transform.right.x * _travelDistance, transform.position.y, transform.position.z);
    }

    public override void OnReparent()
    {
        base.OnReparent();

        var firePosition = _visualPart.position;
        if (Camera.main != null)
        {
            // The muzzle flash is pulled 0.2 units toward the main camera, or left at the visual's
            // position if there is no camera.
            firePosition = Vector3.MoveTowards(firePosition, Camera.main.transform.position, 0.2f);
        }
        Instantiate(_muzzlePrefab, firePosition, _visualPart.rotation * Quaternion.Euler(0, 270f, 0));
    }

    private void Update()
    {
        transform.position = Vector3.MoveTowards(transform.position, _target, Time.deltaTime * _speed);

        // With the default distance of 1 and right pointing fully along x, the gap starts at
        // exactly 1, so it drops below 1 after the first move.
        if ((_target - transform.position).sqrMagnitude < 1f * 1f)
        {
            DestroyWithVisual();
        }
    }

    private void DestroyWithVisual()
    {
        // The trail is unparented before the bullet is destroyed and removed after its own
        // lifetime, so it does not vanish at once.
        _trail.transform.parent = null;
        _trail.gameObject.AddComponent<DestroyTimer>().DelayedDestroy(_trail.time);
        Destroy(_visualPart.parent.gameObject);
        if (gameObject)
        {
            Destroy(gameObject);
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        // Trigger colliders neither stop nor damage the bullet.
        if (other.isTrigger) return;
        var dmgble = other.collider.GetComponent<Damagable>();
        if (dmgble != null)
        {
            // A dead target is ignored without destroying the bullet, so it flies on through
            // corpses.
            if (!dmgble.Alive) return;
            dmgble.Hit(1, transform.right * 10);
        }
        
        DestroyWithVisual();
    }
}
