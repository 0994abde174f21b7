/*
 * Turns a character into a falling body when its Damagable raises OnDeath. It unfreezes the
 * rigidbody with a random spin about x, turns off animation, movement and shooting, and moves the
 * object to the DeadEnemy layer.
 */
using Assets.Scripts;
using Assets.Scripts.Character;
using Assets.Scripts.CharState;
using UnityEngine;

public class DeathProcessor : MonoBehaviour {
    private CharacterControllerBase _characterController;
    private ShootingControllerBase _shootingController;
    private CharacterAnimationConnector _animationConnector;
    private Damagable _damagable;

    void Start() {
        _animationConnector = GetComponent<CharacterAnimationConnector>();
        _damagable = GetComponent<Damagable>();
        _characterController = GetComponent<CharacterControllerBase>();
        _shootingController = GetComponent<ShootingControllerBase>();
        _damagable.OnDeath += ProcessDeath;
    }

    /// <summary>
    /// Also used by Ladder. The torque is along +x or -x with equal odds and has a magnitude from
    /// 20 to 40.
    /// </summary>
    public static void DropRigidBody(Rigidbody rb) {
        rb.constraints = RigidbodyConstraints.None;
        var torqueDir = Random.Range(0f,1f) > 0.5f ? Vector3.right : -Vector3.right;
        var torqueMag = Random.Range(20f, 40f);
        rb.AddTorque(torqueDir*torqueMag);
    }

    void OnDestroy() {
        _damagable.OnDeath -= ProcessDeath;
    }

    private void ProcessDeath() {
        // Unsubscribing first means a second death event does nothing; the removal in OnDestroy
        // then has nothing left to remove.
        _damagable.OnDeath -= ProcessDeath;
        DropRigidBody(rigidbody);
        _animationConnector.Disable();
        gameObject.layer = LayerMask.NameToLayer(Layers.DeadEnemy);
        _characterController.LimitVelocityInIdle = false;
        _characterController.Disable();
        _shootingController.Disable();
    }
}
