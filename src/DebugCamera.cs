/*
 * Follows Player along x only, each frame covering 20% of the remaining gap, so how fast it
 * catches up depends on the frame rate.
 */
using UnityEngine;

public class DebugCamera : MonoBehaviour {
	public Transform Player;
    void Update()
    {
        Vector3 cameraPosition = transform.position;
        cameraPosition.x = Mathf.Lerp(cameraPosition.x, Player.position.x, 0.2f);
        transform.position = cameraPosition;
    }
}
