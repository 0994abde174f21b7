/*
 * Button hooks that mute or restore all audio through the global listener volume.
 */
using UnityEngine;

public class SoundSwitcher : MonoBehaviour
{
	public void DisableSound()
	{
		AudioListener.volume = 0f;
	}

	public void EnableSound()
	{
		AudioListener.volume = 1f;
	}
}
