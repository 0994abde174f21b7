/*
 * Abstract base for characters shown facing left or right. It keeps the facing flag, flips by
 * setting an absolute yaw, and on destruction also removes its visual object.
 */
using UnityEngine;

namespace Assets.Scripts.Character {
    public abstract class DisplayableOnCyllinderBase : MonoBehaviour
    {
        protected Transform _transform;
        protected Rigidbody _rigidbody;
        [SerializeField] protected Transform _visualPart;
        protected bool _facingRight = true;

        public bool FacingRight { get { return _facingRight; } }

        protected virtual void Start () {
	
        }

        /// <summary>
        /// If the visual part has a parent, destroying that parent removes the visual along with
        /// it; otherwise only the visual object is destroyed.
        /// </summary>
        protected virtual void OnDestroy() {
            if(_visualPart==null) { return; }
            if (_visualPart.parent != null) {
                Destroy(_visualPart.parent.gameObject);
                return;
            }
            Destroy(_visualPart.gameObject);
        }

        public Transform VisualPart { get { return _visualPart; } }

        protected void Flip() {
            _facingRight = !_facingRight;
            // The local rotation is set outright rather than added to, so repeated flips cannot
            // drift: facing right is yaw 0 and facing left is yaw 180.
            _transform.localRotation = Quaternion.Euler(0f, _facingRight ? 0 : 180, 0f);
        }

        public virtual void OnReparent() {
            
        }
    }
}
