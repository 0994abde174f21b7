/*
 * Abstract component base that holds the transform, the rigidbody, a visual part and a facing
 * flag. Flip toggles the flag and turns the visual part half a turn.
 */
using UnityEngine;

namespace Assets.Scripts.Character {
    public abstract class DisplayableOnCollinderBase : MonoBehaviour {
        protected Transform _transform;
        protected Rigidbody _rigidbody;
        [SerializeField] protected Transform _visualPart;
        protected bool _facingRight = true;

        public bool FacingRight { get { return _facingRight; } }
        public Transform VisualPart { get { return _visualPart; } }

        protected void Flip() {
            _facingRight = !_facingRight;
            // The turn is about _transform's up axis, so a subclass has to set _transform before
            // Flip runs.
            _visualPart.Rotate(_transform.up * 180f);
        }
    }
}
