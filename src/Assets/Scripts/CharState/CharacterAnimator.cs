/*
 * Swaps between child meshes, one per CharacterState, by hiding the current mesh and then showing
 * the next. ChangeState subscribes to the current mesh's OnHidden and starts hiding it.
 * SwitchMeshes then subscribes to the target's OnShown and shows it, and EndTransition makes the
 * target current. While the state is Transition, further requests are dropped, so a new state only
 * applies once the swap ends.
 */
using System;
using UnityEngine;
using Object = UnityEngine.Object;

namespace Assets.Scripts.CharState
{
    public class CharacterAnimator : MonoBehaviour
    {
        private MeshState[] _states;

        [SerializeField]
        private float _rotationSpeed;

        [SerializeField]
        private CharacterState _currentState = CharacterState.Idle;

        [SerializeField]
        private CharacterState _transition = CharacterState.None;

        private void Start()
        {
            _states = GetComponentsInChildren<MeshState>();
        }

        public void ChangeState(CharacterState newState)
        {
            // Requests made during a swap are dropped rather than queued; a caller such as the
            // connector, which asks every frame, gets its state on a later frame.
            if (_currentState == newState || _currentState == CharacterState.Transition)
            {
                // Already chosen state. Do nothing
                return;
            }

            _transition = newState;
            GetMeshState(_currentState).OnHidden += SwitchMeshes;
            GetMeshState(_currentState).Hide();
            _currentState = CharacterState.Transition;
        }

        private void SwitchMeshes(MeshState state)
        {
            // Each handler unsubscribes itself so that a mesh's next hide or show does not fire a
            // stale handler.
            state.OnHidden -= SwitchMeshes;
            GetMeshState(_transition).OnShown += EndTransition;
            GetMeshState(_transition).Show();
        }

        private void EndTransition(MeshState state)
        {
            state.OnShown -= EndTransition;
            _currentState = _transition;
            _transition = CharacterState.None;
        }

        void Update()
        {
            // Pushes the inspector rotation speed to every mesh each frame, so changes made at
            // runtime take effect.
            foreach (MeshState state in _states)
            {
                state.RotationSpeed = _rotationSpeed;
            }
        }

        private MeshState GetMeshState(CharacterState state)
        {
            for (int i = 0; i < _states.Length; i++)
            {
                if (_states[i].AssignedState == state)
                {
                    return _states[i];
                }
            }
            Debug.LogError("Can't find mesh assigned to state " + state);
            return null;
        }
    }
}
