/*
 * Ladder that takes over the player's movement. Start works out the bottom and top points from the
 * box collider. Trigger enter and exit remember or forget the player only while nobody is
 * climbing. Update runs enter, move and exit in that order: entering makes the rigidbody kinematic
 * and disables the controller, moving follows the vertical axis between the points, and exiting
 * restores both. Positions are offset by GroundCheck's local position, so the feet rather than the
 * pivot travel along the ladder.
 */
using Assets.Scripts;
using Assets.Scripts.Character;
using UnityEngine;
using Assets.Scripts.CharState;

public class Ladder : MonoBehaviour {
	[SerializeField] private float _speed = 5f;

	private Damagable _damagable;
	private GameObject _user;
	private CharacterControllerBase _characterController;
	private bool _isInUse;
	private Vector3 _downPoint;
	private Vector3 _upPoint;

	void Start () {
		var col = (BoxCollider) collider;
		// Only the y scale is applied. For example, size.y 4, scale 2 and center.y 0.5 give dh 4,
		// with the bottom at y-3 and the top at y+5.
		var dh = col.size.y/2f*transform.localScale.y;
		_upPoint = _downPoint = transform.position;
		_downPoint.y -= dh - (col.center.y*transform.localScale.y);
		_upPoint.y += dh + (col.center.y*transform.localScale.y);
	}

	private void OnTriggerEnter(Collider other) {
		// While the ladder is in use, other entries are ignored, so the current user cannot be
		// replaced.
		if (!_isInUse && other.tag == Tags.Player) {
			_user = other.gameObject;
			_characterController = _user.GetComponent<CharacterControllerBase>();
			_damagable = _user.GetComponent<Damagable>();
		}
	}

	/// <summary>
	/// Compares squared distances from the feet to each end; feet closer to the bottom count as
	/// coming from below.
	/// </summary>
	private bool IsFromDown {
		get {
			if (_user == null) return false;
			var distDown = (GetUserFoots() - _downPoint).sqrMagnitude;
			var distUp = (GetUserFoots() - _upPoint).sqrMagnitude;
			return distUp > distDown;
		}
	}

	void OnTriggerExit(Collider other) {
		if (!_isInUse && other.tag == Tags.Player) {
			_user = null;
			_characterController = null;
			_damagable = null;
		}
	}
	void Update() {
		if (_user != null && _characterController != null) {
			TryToEnter();
			TryToMove();
			TryToExit();
		}
	}

	private void TryToEnter() {
		if (_isInUse) return;
		// Climb works from below only when not sitting, and Descent works from above.
		if ((Input.GetButtonDown("Climb") && IsFromDown && !_characterController.IsSittingNow) || (Input.GetButtonDown("Descent") && !IsFromDown)) {
			_isInUse = true;
			_user.rigidbody.isKinematic = true;
			_characterController.Disable();
			_user.GetComponent<CharacterAnimationConnector>().IsLadder = true;
			// The feet are placed 0.2 inside the nearer end, so the end check in TryToExit does
			// not fire at once.
			var target = IsFromDown?_downPoint:_upPoint;
			target.y += IsFromDown?0.2f:-0.2f;
			_user.transform.position = target - _characterController.GroundCheck.localPosition;
		}
	}

	private Vector3 GetUserFoots() {
		return _user.transform.position + _characterController.GroundCheck.localPosition;
	}

	private void TryToMove() {
		if (!_isInUse) return;
		var axisV = Input.GetAxisRaw("Vertical");
		if (axisV > 0f) {
			// MoveTowards never overshoots and stops exactly on the end; at speed 5 and 60 fps
			// each step is about 0.083.
			_user.transform.position = Vector3.MoveTowards(_user.transform.position, _upPoint - _characterController.GroundCheck.localPosition, Time.deltaTime * _speed);
		} else if (axisV < 0f) {
			_user.transform.position = Vector3.MoveTowards(_user.transform.position, _downPoint - _characterController.GroundCheck.localPosition, Time.deltaTime * _speed);
		}
	}

	private void TryToExit() {
		if (!_isInUse) return;
		var axisH = Input.GetAxisRaw("Horizontal");
		// The user leaves sideways on death, or when the horizontal input's sign matches the
		// ladder's right x while the character faces the other way, and is moved one unit along
		// the ladder's right.
		if(!_damagable.Alive || (axisH>0f && !_characterController.FacingRight && transform.right.x > 0f) || (axisH < 0f && _characterController.FacingRight && transform.right.x < 0f)) {
			_user.transform.position += transform.right;
			ProcessExit();
		}
		// Because MoveTowards lands exactly on an end, the 0.01 tolerance is met on arrival.
		var distDown = (GetUserFoots() - _downPoint).magnitude;
		var distUp = (GetUserFoots() - _upPoint).magnitude;
		// Also exits when the feet reach an end.
		if (distDown < 0.01f || distUp < 0.01f) {
			ProcessExit();
		}
	}

	/// <summary>
	/// A user who died on the ladder gets DeathProcessor's falling spin.
	/// </summary>
	private void ProcessExit() {
		_isInUse = false;
		_user.rigidbody.isKinematic = false;
		_characterController.Enable();
		if (!_damagable.Alive) {
			DeathProcessor.DropRigidBody(_user.rigidbody);
		}
		_user.GetComponent<CharacterAnimationConnector>().IsLadder = false;
	}

	/// <summary>
	/// Draws the end points once Start has set them, and tints the trigger box red while a user is
	/// present.
	/// </summary>
	void OnDrawGizmos() {
		if (_upPoint != default(Vector3) && _downPoint != default(Vector3)) {
			Gizmos.color = Color.green;
			Gizmos.DrawSphere(_downPoint, 0.3f);
			Gizmos.color = Color.red;
			Gizmos.DrawSphere(_upPoint, 0.3f);
		}
		Gizmos.color = _user == null ? new Color(0f, 1f, 0f, 0.3f) : new Color(1f, 0f, 0f, 0.3f);
		var col = (BoxCollider)collider;
		Gizmos.matrix = transform.localToWorldMatrix;
		Gizmos.DrawCube(col.center, col.size);
	}
}
