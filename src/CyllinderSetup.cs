using UnityEngine;

/// <summary>
/// Class CyllinderSetup
/// Provides information about cyllinder position, radius
/// </summary>
public class CyllinderSetup: MonoBehaviour
{
    /// <summary>
    /// The center point of the horizontal cyllinder crossection.
    /// </summary>
    [SerializeField] private Transform _center;
    /// <summary>
    /// The start point to calculate cyllinder radius.
    /// </summary>
    [SerializeField] private Transform _startPoint;

    /// <summary>
    /// Gets the start point.
    /// </summary>
    /// <value>The start point.</value>
    public Transform StartPoint { get { return _startPoint; } }

    /// <summary>
    /// Gets the radius of cyllinder (across x/z plane)
    /// </summary>
    public float Radius { get { return (StartPoint.position - Center.position).magnitude; } }

    /// <summary>
    /// Gets the position on cyllinder.
    /// </summary>
    /// <returns>The on cyllinder.</returns>
    /// <param name="progress">Progress, must be in [0; 1] range</param>
    public Vector3 PositionOnCyllinder(float progress, float height)
    {
        // With progress 0 the angle is 90 degrees, giving Center plus (Radius, height, 0); with
        // progress 0.25 the angle is 0, giving (0, height, Radius).
        var a = AlphaFromProgress(progress);
        return Center.position + new Vector3(Radius * Mathf.Sin(a), height, Radius * Mathf.Cos(a));
    }

    private float AlphaFromProgress(float progress)
    {
        // One full progress unit is a full turn, and higher progress turns clockwise when seen
        // from above.
        return -progress * 2 * Mathf.PI + Mathf.PI / 2f; 
    }

    public Quaternion DeltaRotation(float progress, Quaternion delta)
    {
        var a = AlphaFromProgress(progress);
        // AlphaFromProgress is in radians and AngleAxis takes degrees.
        return Quaternion.AngleAxis(Mathf.Rad2Deg * a, Vector3.up) * delta;
    }
    
    /// <summary>
    /// Gets the center point of the cyllinder horizontal crosssection
    /// </summary>
    /// <value>The center.</value>
    public Transform Center
    {
        get { return _center; }
    }
}
