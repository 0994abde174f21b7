/*
 * Plays the "alarm" clip on a legacy Animation to pop a sign in and out, switching its mesh
 * renderer around the clip. Show runs the clip forward from the start, and after the clip plus
 * _timeToShow seconds it calls Hide, which runs the clip in reverse and then disables the mesh or
 * destroys the object. ForceHide only turns the renderer off and does not stop a coroutine already
 * running.
 */
using System.Collections;
using UnityEngine;

namespace Assets.Scripts.AI
{
    public class AlarmSign : MonoBehaviour
    {
        private const string _animName = "alarm";
        [SerializeField]
        private MeshRenderer _mesh;
        [SerializeField]
        private bool _destroyOnHide;
        [SerializeField]
        private float _timeToShow = 3f;

        public bool IsEnabled
        {
            get { return _mesh.enabled; }
        }

        private void Start()
        {
            Show();
        }

        public void Show()
        {
            StartCoroutine(PlayAnim(true));
        }

        public void Hide()
        {
            StartCoroutine(PlayAnim(false));
        }

        public void ForceHide()
        {
            _mesh.enabled = false;
        }

        private IEnumerator PlayAnim(bool isForward)
        {
            if (isForward)
            {
                _mesh.enabled = true;
                animation[_animName].normalizedTime = 0;
                animation[_animName].speed = 1;
            }
            else
            {
                animation[_animName].normalizedTime = 1;
                animation[_animName].speed = -1;
            }
            animation.Play(_animName);
            yield return new WaitForSeconds(animation[_animName].length);
            if (isForward)
            {
                // A _timeToShow of zero or less leaves the sign showing until Hide is called from
                // outside.
                if (_timeToShow > 0)
                {
                    yield return new WaitForSeconds(_timeToShow);
                    Hide();
                }
            }
            else
            {
                if (_destroyOnHide)
                {
                    // Destroy takes effect at the end of the frame, so the renderer line below
                    // still runs.
                    Destroy(gameObject);
                }
                _mesh.enabled = false;
            }
        }
    }
}
