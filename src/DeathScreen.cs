using System.Collections;
using Assets.Scripts;
using Assets.Scripts.Character;
using UnityEngine;

/// <summary>
/// Class DeathScreen
/// Before scene reload, sets up all important static Workspace classes to initial state. 
/// </summary>
public class DeathScreen : MonoBehaviour
{
    [SerializeField] private GameObject _deathScreen;

    private Damagable _player;

    private void Start()
    {
        _player = GameObject.FindGameObjectWithTag(Tags.Player).GetComponent<Damagable>();
        // This needs an object tagged "Player" that has a Damagable.
        _player.OnDeath += OnDeath;
    }

    private void OnDestroy()
    {
        _player.OnDeath -= OnDeath;
    }

    private void OnDeath()
    {
        StartCoroutine(ShowDeathScreen());
    }

    private IEnumerator ShowDeathScreen()
    {
        // The death animation has three seconds before the restart screen is shown.
        yield return new WaitForSeconds(3);
        _deathScreen.SetActive(true);
    }

    /// <summary>
    /// Restarts the game
    /// </summary>
    public void Restart()
    {
        // Static state survives a scene load, so it is reset by hand; a stale InProgress would
        // keep taking over player movement after the reload.
        LevelAnim.InProgress = false;
        LevelAnim.Direction = 0;
        DialogueManager.ShowingDialog = false;
        DialogueManager.IsBlockingInput = false;
        Application.LoadLevel(Application.loadedLevelName);
    }
}
