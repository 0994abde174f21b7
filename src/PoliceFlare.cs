/*
 * Spins this object about local y at RotationSpeed degrees per second. The flare's brightness
 * follows the squared alignment between its forward and the camera's, and never drops below
 * MinBrightness; for example, a dot of 0.5 gives 3.75, which is raised to 4.
 */
using System;
using UnityEngine;

public class PoliceFlare : MonoBehaviour {
	public LensFlare flare;
	public float Brightness = 15f;
	public float MinBrightness = 4f;
	public float RotationSpeed = 360f;

	public void Update() {
		var dot = Math.Abs(Vector3.Dot(Camera.main.transform.forward, transform.forward));
		flare.brightness = Mathf.Max(dot*dot*Brightness, MinBrightness);
		transform.localRotation = Quaternion.Euler(0f,transform.localRotation.eulerAngles.y+RotationSpeed*Time.deltaTime,0f);
	}
}
