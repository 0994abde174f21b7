using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SceneSoundManager : MonoBehaviour
{
    private AudioSource[] _music;
    [SerializeField] private float _musicFadeSpeed;

    private AudioSource[] _sounds;

    /// <summary>
    /// The singleton access point
    /// </summary>
    static public SceneSoundManager Instance;

    /// <summary>
    /// Currently playing music track, to cancel it before playing new.
    /// </summary>
    private AudioSource _activeMusicSource;

    /// <summary>
    /// Flag of actively changing music, to prevent race conditions.
    /// </summary>
    private bool _isChangingMusic;

    /// <summary>
    /// Sounds bank (2D array to play overlapping sounds)
    /// </summary>
    private Dictionary<string, AudioSource[]> _soundBank;

    /// <summary>
    /// Music bank
    /// </summary>
    private Dictionary<string, AudioSource> _musicBank; 

    private void Awake()
    {
        // Set in Awake, with the banks, so other objects can play sounds from their Start. Any
        // other SceneSoundManager that wakes later replaces this one.
        Instance = this;
        FillBanks();
    }

    private void FillBanks()
    {
        _musicBank = new Dictionary<string, AudioSource>();
        _soundBank = new Dictionary<string, AudioSource[]>();

		for (int i = 0; i < transform.childCount; i++) 
        {
            var tr = transform.GetChild(i);
            // Children whose name contains "Music" become music tracks with one source. Every
            // other child is a sound holding all of its sources, and child names must be unique.
            if (tr.name.Contains("Music")) 
            {
                _musicBank.Add(tr.name, tr.GetComponent<AudioSource>());         
            }
            else
            {
                _soundBank.Add(tr.name, tr.GetComponents<AudioSource>());
            }
		}
    }

    static public void PlayMusic(string id)
    {
        // A request for the track already playing is ignored, and so is any request made during a
        // fade; the second one is dropped, not queued.
        if ((Instance._activeMusicSource != null && Instance._activeMusicSource.name == id)
            || Instance._isChangingMusic) return;

        Instance.StartCoroutine(Instance.ChangeMusic(id));
    }

    static public void PlaySound(string id)
    {
        Instance.GetSound(id).Play();
    }

    static public void PlayWithDelay(string id, float delay)
    {
        Instance.StartCoroutine(Instance.PlaySoundWithDelay(id, delay));
    }
    
    private IEnumerator PlaySoundWithDelay(string id, float delay)
    {
        yield return new WaitForSeconds(delay);
        GetSound(id).Play();
    }

    private IEnumerator ChangeMusic(string id)
    {
        _isChangingMusic = true;
        // fade out
        if (_activeMusicSource != null) {
            // The volume drops by _musicFadeSpeed per second; at a speed of 2 a full fade takes
            // 0.5 s. A speed of 0 never finishes.
            while (_activeMusicSource.volume > 0f) {
                _activeMusicSource.volume -= Time.deltaTime * _musicFadeSpeed;
                yield return null;
            }
            _activeMusicSource.Stop();
            // The volume can overshoot below zero, so it is set to exactly 0.
            _activeMusicSource.volume = 0f;
        }

        // fade in
        _activeMusicSource = GetMusicSource(id);
        _activeMusicSource.volume = 0f;
        _activeMusicSource.Play();
        while (_activeMusicSource.volume < 1f) {
            _activeMusicSource.volume += Time.deltaTime * _musicFadeSpeed;
            yield return null;
        }
        _activeMusicSource.volume = 1f;
        _isChangingMusic = false;
    }

    private AudioSource GetMusicSource(string id)
    {
        // An unknown id throws KeyNotFoundException partway through the fade, leaving
        // _isChangingMusic set for good.
        return _musicBank[id];
    }

    /// <summary>
    /// Gets the corresponding sound (if several sounds at one id, returns random one)
    /// </summary>
    /// <returns>The sound.</returns>
    /// <param name="id">Identifier.</param>
    private AudioSource GetSound(string id)
    {
        var src = _soundBank[id];
        // The upper bound of the integer Random.Range is exclusive, so every source can be picked.
        // An empty array throws here.
        return src[Random.Range(0, src.Length)];
    }
}
