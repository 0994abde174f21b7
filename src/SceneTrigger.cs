using UnityEngine;
using Assets.Scripts;

/// <summary>
/// Class SceneTrigger
/// Provides switch between scenes when player hits a scene with on trigger collider
/// </summary>
public class SceneTrigger : SceneTransition
{
    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == Tags.Player && other is BoxCollider) { // check is player
            // The trigger is disabled first so that further contacts cannot start a second switch.
            collider.enabled = false;
            Switch();
        }
    }
}
