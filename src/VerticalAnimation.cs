using UnityEngine;

/// <summary>
/// Class VerticalAnimation
/// Set vertical position. Animate using Animation component
/// </summary>
[ExecuteInEditMode]
public class VerticalAnimation : MonoBehaviour
{
    /// <summary>
    /// The vertical offset.
    /// </summary>
    public float verticalPosition = 0;
    private Transform _transform;
    private Vector3 _sourcePosition;

    /// <summary>
    /// The position captured here is the rest point that x and z are pinned to from then on.
    /// </summary>
    private void Awake()
    {
        _transform = transform;
        _sourcePosition = transform.localPosition;
    }

    /// <summary>
    /// Public so LevelAnim can apply the offset at once; it runs in edit mode as well because of
    /// ExecuteInEditMode.
    /// </summary>
    public void Update()
    {
        // Only Y is driven, by the animated verticalPosition; x and z always stay at their values
        // from Awake.
        _transform.localPosition = new Vector3(_sourcePosition.x, verticalPosition, _sourcePosition.z);
    }
}
