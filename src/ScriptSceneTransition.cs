using UnityEngine;

/// <summary>
/// Class ScriptSceneTransition
/// Logs a hint about the script transition on start.
/// </summary>
public class ScriptSceneTransition : MonoBehaviour
{
    private void Start()
    {
        // Nothing in this class reacts to the key.
        Debug.Log("Press F5 to run script transition");
    }

    private void Update()
    {
    }
}
