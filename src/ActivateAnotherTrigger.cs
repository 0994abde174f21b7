using UnityEngine;
using Assets.Scripts;

/// <summary>
/// Class ActivateAnotherTrigger
/// Helper class to activate transition trigger only when transition should occur.
/// </summary>
public class ActivateAnotherTrigger : MonoBehaviour
{
    public Collider target;

    private void OnTriggerEnter(Collider other)
    {
        // Only the player's box collider counts, so other colliders on the player do not arm the
        // target.
        if (other.tag == Tags.Player && other is BoxCollider) { // check is player
            target.enabled = true;
        }
    }

    private void OnDrawGizmos()
    {

    }
}
