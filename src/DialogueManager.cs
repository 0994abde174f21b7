using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Class DialogueManager.
/// Core class for dialogues. Adding controls for dialogues.
/// </summary>
public class DialogueManager : MonoBehaviour
{
    private PhraseView _firstPhraseView;
    [SerializeField] private Dialogue _activeDialogue;
    [SerializeField] private PhraseView LeftPhraseView;
    [SerializeField] private PhraseView RightPhraseView;
    [SerializeField] private PhraseView CenterPhraseView;

    /// <summary>
    /// Appropriate sprites for authors
    /// </summary>
    [SerializeField] private Sprite CopSprite;
    [SerializeField] private Sprite AnthonySprite;
    [SerializeField] private Sprite UnknownSprite;

    /// <summary>
    /// Determines weather save input while dialogue with space key.
    /// </summary>
    static public bool IsBlockingInput;

    /// <summary>
    /// Active view is a type of container (background sprite) shown.
    /// </summary>
    private PhraseView _activeView;

    /// <summary>
    /// Sequence counter.
    /// </summary>
    private int _phraseIndex = -1;

    /// <summary>
    /// Determine whether dialogue show sequence is active.
    /// </summary>
    static public bool ShowingDialog = false;

    private void Awake()
    {
        // Ended watches only the first PhraseView found among the children, which may not be the
        // panel in use.
        _firstPhraseView = GetComponentInChildren<PhraseView>();
    }

    /// <summary>
    /// Indicates that dialogue ended.
    /// </summary>
    /// <value><c>true</c> if ended; otherwise, <c>false</c>.</value>
    public bool Ended
    {
        get
        {
            return !_firstPhraseView.IsShowing()
                   && _phraseIndex == _activeDialogue.Phrases.Count - 1;
        }
    }

    /// <summary>
    /// Show the specified dialogue.
    /// </summary>
    /// <param name="dialogue">Dialogue.</param>
    public void Show(Dialogue dialogue)
    {
        // ShowingDialog is static, so this blocks a second dialogue across every manager and must
        // be reset before a scene reload.
        if (ShowingDialog) return; // only one dialogue at time

        ShowingDialog = true;
        _activeDialogue = dialogue;
        _phraseIndex = -1;
    }

    private void Reset()
    {
        _phraseIndex = -1;
    }

    /// <summary>
    /// Shows (animates) a phrase.
    /// </summary>
    /// <param name="p">The phrase.</param>
    /// <param name="isLast">If set to <c>true</c> is last.</param>
    private void ShowPhrase(Dialogue.Phrase p, bool isLast)
    {
        // Captured phrases hold player input until Space is pressed.
        IsBlockingInput = p.CaptureControl;
        Sprite sprite = null;
        switch (p.Author)
        {
            case Dialogue.Phrase.AuthorEnum.Cop:
                sprite = CopSprite;
                _activeView = RightPhraseView;
                break;
            case Dialogue.Phrase.AuthorEnum.Anthony:
                sprite = AnthonySprite;
                _activeView = RightPhraseView;
                break;
            case Dialogue.Phrase.AuthorEnum.Unknown:
                sprite = UnknownSprite;
                _activeView = RightPhraseView;
                break;
            case Dialogue.Phrase.AuthorEnum.Hero:
                _activeView = LeftPhraseView;
                break;
            case Dialogue.Phrase.AuthorEnum.None:
            default:
                _activeView = CenterPhraseView;
                break;
        }

        // Hero keeps whatever sprite the left panel already has.
        if (sprite != null) {
            _activeView.Author.sprite = sprite;
        }

        // The end sound is handed over as the hide sound of the last phrase, so it plays when that
        // panel goes down.
        if (isLast && !string.IsNullOrEmpty(_activeDialogue.EndSoundName)) {
            _activeView.Show(p, _activeDialogue.EndSoundName);
        }
        else {
            _activeView.Show(p);
        }

        if (!string.IsNullOrEmpty(p.SoundName)) {
            if (p.SoundDelay > 0) {
                SceneSoundManager.PlayWithDelay(p.SoundName, p.SoundDelay);
            }
            else {
                SceneSoundManager.PlaySound(p.SoundName);
            }
        }

        if (p.ProcessFadeIn) {
            FadeScreen.FadeIn();
        }
        if (p.ProcessFadeOut) {
            FadeScreen.FadeOut();
        }
    }

    /// <summary>
    /// Determines whether show phrase view
    /// </summary>
    private bool ShowingPhrase()
    {
        return CenterPhraseView.IsShowing() 
            || RightPhraseView.IsShowing() 
            || LeftPhraseView.IsShowing();
    }

    private void Update()
    {
        if (_activeDialogue == null) return;

        // The next phrase starts only when every panel has finished, so two panels never show at
        // once.
        if (ShowingDialog && !ShowingPhrase()
            && _phraseIndex + 1 <= _activeDialogue.Phrases.Count - 1) {
            _phraseIndex++;
            ShowPhrase(_activeDialogue.Phrases[_phraseIndex], _phraseIndex == _activeDialogue.Phrases.Count - 1);
        }
        else if (_activeView != null && !_activeView.IsShowing() && _activeDialogue != null
                 && _phraseIndex >= _activeDialogue.Phrases.Count - 1) {
            // end
            _activeDialogue.OnEnd();
            _activeView = null;
            _activeDialogue = null;
            ShowingDialog = false;
            IsBlockingInput = false;
        }
    }
}
