#region Namespaces

using UnityEngine;
using Assets.Scripts;
using Assets.Scripts.Character;
#endregion

/// <summary>
/// This class defines the behaviour of a camera that remains
/// at a certain position wrt the target while always facing toward 
/// the target. 
/// </summary>
public class CameraFollow : MonoBehaviour
{
    #region Public Fields
    public float camTargetOffset;
    public float camHeight;
    public float camDist;
    public Transform target;

    public float maxVerticalOffset = 3f;
    public float lerpSpeed = 1f;

    #endregion

    #region Public Methods
    void Start()
    {
        var player = GameObject.FindGameObjectWithTag(Tags.Player);
        var controller = player.GetComponent<PlayerController>();
        target = controller.VisualPart.transform;
    }

    void LateUpdate()
    {
        if (target == null)
            return;
        // Only the horizontal direction is used, keeping the camera at camDist from the cylinder
        // axis on the target's side.
        var displacement = new Vector3(target.position.x, 0, target.position.z).normalized * camDist;
        transform.position = displacement + Vector3.up * camHeight;

        // The look height follows only once the target is more than maxVerticalOffset away, which
        // leaves a dead zone.
        if (Mathf.Abs(target.position.y - camTargetOffset) > maxVerticalOffset)
        {
            camTargetOffset = Mathf.Lerp(camTargetOffset, target.position.y, lerpSpeed * Time.deltaTime);
        }
        // The camera looks at the axis at the look height, not at the target.
        transform.LookAt((Vector3.up * camTargetOffset));
    }
    #endregion
}
