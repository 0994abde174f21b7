/*
 * Starts a dialogue, either straight on the UI or through a spawned Interlocutor that the player
 * has to walk into. Without an enemy spawner it plays at level load through InitiateOnLevelLoad,
 * with an optional delay. With a spawner, Update waits until the spawner reports everyone killed,
 * then waits 1.5 seconds and starts it. A non-empty NextSceneName adds a SceneTransition that
 * SwitchScene later triggers, and _isPlayed blocks a second start.
 */
using System.Collections;
using UnityEngine;
using Assets.Scripts;

public class DialogueSpawnPoint : MonoBehaviour {
    [SerializeField] private GameObject _dialoguePrefab;
    [SerializeField] private GameObject _interlocutorPrefab;
    [SerializeField] private bool _isDestroyAfterDialog;
    [SerializeField] private Assets.Scripts.AI.SpawnPointDispatcher _enemySpawner;
    [SerializeField] private float _delayOnStart;
    private bool _isPlayed;
    private GameObject _interlocutor;

    public string NextSceneName;
    private SceneTransition _sceneSwitcher;

    private float _timer;

    /// <summary>
    /// Initiate clears _enemySpawner, so after it runs this also reads true.
    /// </summary>
    public bool IsPlayOnLevelLoad {
        get { return _enemySpawner == null; }
    }

    /// <summary>
    /// Turns Update back on and restarts the 1.5 second wait.
    /// </summary>
    public void OnLoadLevel() {
        _timer = 0f;
        enabled = true;
    }

    public void InitiateOnLevelLoad() {
        if(_delayOnStart>0f)
        { 
            StartCoroutine(InitiateWithDelay());
            return;
        }
        Initiate();
    }

    private IEnumerator InitiateWithDelay() {
        yield return new WaitForSeconds(_delayOnStart);
        Initiate();
    }

    public void Initiate() {
        if(_isPlayed) { return; }
        if (!string.IsNullOrEmpty(NextSceneName)) {
            _sceneSwitcher = gameObject.AddComponent<SceneTransition>();
            _sceneSwitcher.NextSceneName = NextSceneName;
        }
        // On the interlocutor path _isPlayed stays false until the Interlocutor calls SetPlayed,
        // and the spawner is cleared so Update will not start the dialogue again.
        if (_interlocutorPrefab!=null){
            _interlocutor = (GameObject) Instantiate(_interlocutorPrefab);
            _interlocutor.transform.position = transform.position;
            _interlocutor.transform.localScale = Vector3.one;
            _interlocutor.transform.rotation = transform.rotation;
            var intlScr = _interlocutor.GetComponent<Interlocutor>();
            intlScr.Init(this,_dialoguePrefab);
            _enemySpawner = null;
            return;
        }
        // The direct path needs an object tagged as UI that carries a DialogueManager; the
        // dialogue receives this spawn point so it can later call SwitchScene and CleanUp.
        var dlgRoot = GameObject.FindGameObjectWithTag(Tags.UI);
        var dlg = (GameObject)Instantiate(_dialoguePrefab);
        var dlgScr = dlg.GetComponent<Dialogue>();
        dlgScr.Init(this);
        dlgRoot.GetComponent<DialogueManager>().Show(dlgScr);
        _isPlayed = true;
        _enemySpawner = null;
    }

    void Update() {
        if (_enemySpawner != null && _enemySpawner.IsAllKilled()) {
            _timer += Time.deltaTime;
            // At 60 fps this is about 90 frames after the last kill. float.MinValue keeps the
            // timer from reaching the threshold again until OnLoadLevel resets it.
            if (_timer >= 1.5f) {
                Initiate();
                enabled = false;
                _timer = float.MinValue;
            }
        }
    }

    public void SwitchScene() {
        if (_sceneSwitcher != null) {
            _sceneSwitcher.Switch();
        }
    }

    /// <summary>
    /// The spawned interlocutor is removed only when _isDestroyAfterDialog is set.
    /// </summary>
    public void CleanUp() {
        if (_interlocutor != null && _isDestroyAfterDialog) {
            Destroy(_interlocutor);
        }
    }

    public void SetPlayed() {
        _isPlayed = true;
    }
}
