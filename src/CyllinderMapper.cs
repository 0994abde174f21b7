using Assets.Scripts.Character;
using UnityEngine;

/// <summary>
/// Class CyllinderMapper
/// Maps player position to cyllinder coordinates. Removes parent-child relation between platform and player.
/// </summary>
[RequireComponent(typeof(DisplayableOnCyllinderBase))]
public class CyllinderMapper : MonoBehaviour
{
    /// <summary>
    /// Used as a target to map position from LevelSetup.
    /// </summary>
    [SerializeField] private CyllinderSetup _cyllinder;
    /// <summary>
    /// The level setup which is used as a source for mapping.
    /// </summary>
    public LevelSetup _levelSetup;

    /// <summary>
    /// The Transform of current GameObject
    /// </summary>
    private Transform _physTransform;
    /// <summary>
    /// The Ground Transform of player. To get player's feet height.
    /// </summary>
    private Transform _ground;
    /// <summary>
    /// The state representation Transform (child GameObject)
    /// </summary>
    private Transform _visualStates;
    /// <summary>
    /// Base class for player controllers
    /// </summary>
    private DisplayableOnCyllinderBase _playerController;

    /// <summary>
    /// Gets the current position on the cylinder
    /// </summary>
    public Vector3 PositionOnCylinder { get { return _visualStates.transform.position; } }

    private void Start()
    {
        _playerController = GetComponent<DisplayableOnCyllinderBase>();
		// Only character controllers have a ground check; for anything else its own transform
		// height is used.
		if (_playerController is CharacterControllerBase) {
			_ground = (_playerController as CharacterControllerBase).GroundCheck;
		}
        _visualStates = _playerController.VisualPart;
        if (!_cyllinder) {
            _cyllinder = FindObjectOfType<CyllinderSetup>();
        }

        if (!_levelSetup) {
            _levelSetup = FindObjectOfType<LevelSetup>();
        }

        // Without both a cylinder and a level setup, mapping is impossible and the component
        // removes itself.
        if (!_cyllinder || !_levelSetup) {
            Destroy(this);
            return;
        }

        _physTransform = transform;

        // The visual part is moved under a fresh root object so it stops following the physics
        // body, and is placed on the cylinder each frame.
        Reparent(_visualStates.gameObject);
        Reposition();
        Rotate();
        // The controller is told only after the first placement, so it sees the visual part
        // already detached and positioned.
        _playerController.OnReparent();
    }

    /// <summary>
    /// Reparents a game object from current parent to a special parent
    /// </summary>
    /// <param name="go">Game object.</param>
    private static void Reparent(GameObject go)
    {
        // The new root keeps the name and layer so lookups and collision layers still match. It
        // has no parent, so it sits at scene root.
        var view = new GameObject {
                                        layer = go.layer,
                                        name = go.name, 
                                  };
        view.transform.position = go.transform.position;
		view.transform.localScale = new Vector3(1f, 1f, 1f);
        view.transform.rotation = Quaternion.identity;

        go.transform.SetParent(view.transform, true);
    }

    /// <summary>
    /// Places player at corresponding point on the cylinder
    /// </summary>
    private void Reposition()
    {
        // Height is taken at the feet when there is a ground check; progress is always taken from
        // the physics transform.
        _visualStates.transform.position = _cyllinder.PositionOnCyllinder(_levelSetup.Progress(_physTransform), _levelSetup.Height(_ground ? _ground : _physTransform));
    }

    private void Rotate()
    {
        // The cylinder angle is combined with the physics rotation, so a turn to face left or
        // right is kept.
        _visualStates.rotation = _cyllinder.DeltaRotation(_levelSetup.Progress(_physTransform), _physTransform.rotation);
    }

    private void Update()
    {
        Reposition();
        Rotate();
    }
}
