/*
 * Turns a mesh edge-on and back to switch it out or in. Hide rotates it about the local y axis
 * toward 90 degrees, then disables the renderer and raises OnHidden. Show enables the renderer and
 * rotates back toward 0, then raises OnShown.
 */
using System;
using UnityEngine;

public class MeshState : MonoBehaviour
{
    [SerializeField]
    private CharacterState _assignedState;
    public CharacterState AssignedState
    {
        get { return _assignedState; }
    }

    [HideInInspector]
    public float RotationSpeed;

    private MeshRenderer _renderer;

    private Transform _transform;

    public event Action<MeshState> OnHidden =(MeshState m) => { };

    public event Action<MeshState> OnShown = (MeshState m) => { };

    /// <summary>
    /// -1 means no rotation is in progress; 0 and 90 are the only targets set.
    /// </summary>
    private float _targetAngle = -1;

    private float yAngle
    {
        get { return _transform.localRotation.eulerAngles.y; }
    }

    private void Awake()
    {
        _renderer = GetComponent<MeshRenderer>();
        _transform = transform;
    }

    public void Show()
    {
        _targetAngle = 0;
    }

    public void Hide()
    {
        _targetAngle = 90;
    }

    private void Update()
    {
        if (_targetAngle >= 0 && yAngle != _targetAngle)
        {
            if (_targetAngle == 0)
            {
                _renderer.enabled = true;
            }

            // Turning toward 90 rotates positively; showing rotates negatively from 90, so the
            // euler angle wraps past 0 to about 359.
            int dir = _targetAngle == 90 ? 1 : -1;
            _transform.Rotate(Vector3.up * Time.deltaTime * RotationSpeed * dir);

            if (_targetAngle == 90 && yAngle >= 90)
            {
                _transform.localRotation = Quaternion.Euler(0, 90, 0);
                _renderer.enabled = false;
                OnHidden(this);
                _targetAngle = -1;
            }
            else if (_targetAngle == 0 && yAngle >= 300)
            {
                // A reading of 300 or more means the negative rotation has wrapped past 0, e.g. 2
                // to 358, so the mesh snaps to exactly 0.
                _transform.localRotation = Quaternion.Euler(0, 0, 0);
                OnShown(this);
                _targetAngle = -1;
            }
        }
    }
}
