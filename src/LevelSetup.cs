using UnityEngine;

/// <summary>
/// Class provides info about a platform. Also a singleton.
/// </summary>
public class LevelSetup : MonoBehaviour
{
    /// <summary>
    /// The platform.
    /// </summary>
    [SerializeField] private Transform Platform;
    /// <summary>
    /// The cyllinder.
    /// </summary>
    [SerializeField] private CyllinderSetup Cyllinder;

    private static LevelSetup _instance;

    /// <summary>
    /// Returns platform length in scene units
    /// </summary>
    public float PlatformLength()
    {
        // The length comes from the platform's world X scale, so that object has to be one unit
        // long before scaling.
        return Platform.lossyScale.x;
    }

    /// <summary>
    /// Gets the progress. Progress value is an offset of a transform to platform length in range [0; 1].
    /// </summary>
    /// <returns>The progress.</returns>
    /// <param name="tr">Transform.</param>
    public float Progress(Transform tr)
    {
        // With the platform origin at x = 10 and a length of 50, x = 35 gives 0.5. Positions
        // outside the platform give values outside [0, 1].
        return (tr.position.x - transform.position.x) / PlatformLength();
    }

    /// <summary>
    /// Gets the height.
    /// </summary>
    /// <returns>The height.</returns>
    /// <param name="tr">Transform.</param>
    public float Height(Transform tr)
    {
        return tr.position.y - transform.position.y;
    }

    /// <summary>
    /// Gets the single instance of LevelSetup.
    /// </summary>
    /// <value>The instance.</value>
    public static LevelSetup Instance
    {
        get
        {
            if (_instance == null)
            {
                // The cached instance is found again whenever it is null, which includes after the
                // object is destroyed on a scene reload.
                _instance = FindObjectOfType<LevelSetup>();
            }
            return _instance;
        }
    }
}
