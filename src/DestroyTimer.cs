/*
 * Destroys its own GameObject after a delay given in seconds; each call to DelayedDestroy starts
 * its own timer.
 */
using System.Collections;
using UnityEngine;

public class DestroyTimer : MonoBehaviour {
	public void DelayedDestroy(float delay) {
		StartCoroutine(DoDestroy(delay));
	}

	private IEnumerator DoDestroy(float delay) {
		yield return new WaitForSeconds(delay);
		Destroy(gameObject);
	}
}
