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
        Gizmos.DrawSphere(transform.position, radius);
    }
}
