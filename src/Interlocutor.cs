/*
 * Character that starts its dialogue when the player enters its trigger. It hides the question
 * mark, turns off its own collider so this happens once, marks the spawn point as played, and
 * shows the dialogue through the UI's DialogueManager.
 */
using Assets.Scripts;
using Assets.Scripts.AI;
using Assets.Scripts.Character;
using UnityEngine;

public class Interlocutor : DisplayableOnCyllinderBase {
    [SerializeField] private AlarmSign _qMark;
    [SerializeField] private GameObject _dialogue;
    private DialogueSpawnPoint _spawner;

    /// <summary>
    /// Called by DialogueSpawnPoint just after spawning, and replaces the serialized dialogue.
    /// </summary>
    public void Init(DialogueSpawnPoint spawner, GameObject dialogue) {
        _spawner = spawner;
        _dialogue = dialogue;
    }

    void OnTriggerEnter(Collider other) {
        if (other.tag == Tags.Player) {
            StartDialog();
        }
    }

    void StartDialog() {
        if (_qMark != null) {
            _qMark.Hide();
        }
        collider.enabled = false;        
        if(_spawner != null) {
            _spawner.SetPlayed();
        }
        var dlgRoot = GameObject.FindGameObjectWithTag(Tags.UI);
        var dlg = (GameObject) Instantiate(_dialogue);
        var dlgScr = dlg.GetComponent<Dialogue>();
        // _spawner is null when Init was never called, and Dialogue.Init then receives null.
        dlgScr.Init(_spawner);
        dlgRoot.GetComponent<DialogueManager>().Show(dlgScr);
    }
}
