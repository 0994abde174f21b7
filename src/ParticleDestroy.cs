using UnityEngine;

/// <summary>
/// Class ParticleDestroy
/// Destroy particle after it finishes playing.
/// </summary>
public class ParticleDestroy : MonoBehaviour
{
    private ParticleSystem _particles;

	// Use this for initialization
	private void Start ()
	{
        _particles = GetComponent<ParticleSystem>();
	}

	// Update is called once per frame
	private void Update ()
	{
        // This requires a ParticleSystem on the same object. A system that is not playing in its
        // first frame is destroyed at once.
        if (!_particles.isPlaying)
        {
            Destroy(gameObject);
            // Disabling keeps Update from running again before the deferred Destroy takes effect.
            enabled = false;
        }
	}
}
