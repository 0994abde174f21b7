/*
 * Button hook that switches the game into full-screen mode.
 */
using UnityEngine;

public class FullScreenSwitcher : MonoBehaviour
{
	public void Fullscreen()
	{
		Screen.fullScreen = true;
	}
}
