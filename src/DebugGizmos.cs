using UnityEngine;

/// <summary>
/// Class DebugGizmos
/// Draws sphere at particular position of script bearing game object.
/// </summary>
public class DebugGizmos : MonoBehaviour
{
    public Color color = Color.green;
    public float radius = 1.0f;

    private void OnDrawGizmos()
    {
        Gizmos.color = color;
        // The sphere always has radius 1; the radius field has no effect on it.
        Gizmos.DrawSphere(transform.position, 1.0f); // magic const
    }
}
