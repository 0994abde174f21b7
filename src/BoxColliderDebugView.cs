using UnityEngine;

/// <summary>
/// Class BoxColliderDebugView
/// Helper class for scene debugging.
/// </summary>
public class BoxColliderDebugView : MonoBehaviour
{
    /// <summary>
    /// Colour used to draw this object's box collider while debugging.
    /// </summary>
    public Color Color = Color.magenta;
}
