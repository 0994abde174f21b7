using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Class PhraseView
/// Control on appearance of a single speach row (in panels)
/// </summary>
public class PhraseView : MonoBehaviour
{
    /// <summary>
    /// Anthony's icon
    /// </summary>
    [SerializeField] public Image Author;
    /// <summary>
    /// Phrase text
    /// </summary>
    [SerializeField] private Text Text;
    /// <summary>
    /// Blinking text (Hit space to continue)
    /// </summary>
    [SerializeField] private Text HitSpaceText;

    /// <summary>
    /// Animation controller
    /// </summary>
    private Animator _animator;

    /// <summary>
    /// Current phrase
    /// </summary>
    private Dialogue.Phrase data;
    /// <summary>
    /// Magic parameter for Animator
    /// </summary>
    private string controllerState = "show";

    /// <summary>
    /// Determines whether animation is played.
    /// </summary>
    private bool animationEnded = true;
    /// <summary>
    /// Determines whether pass to next phrase (i.e. will be showing this one until thinks is ok)
    /// </summary>
    private bool timeOverOrSpacePressed = true;

    /// <summary>
    /// Downing animation sound
    /// </summary>
    private string _downSoundName;

    /// <summary>
    /// Indicates whether view is showing..
    /// </summary>
    /// <returns><c>true</c> if this instance is showing; otherwise, <c>false</c>.</returns>
    public bool IsShowing()
    {
        // The view counts as showing while the animator flag is on, during the up or down timer,
        // or until the phrase has timed out or Space was pressed.
        return _animator.GetBool(controllerState) || !animationEnded || !timeOverOrSpacePressed;
    }

    private void Awake()
    {
        _animator = GetComponent<Animator>();
        // The animator stays off until the first Show, so panels stay still until then.
        _animator.enabled = false;
    }

    private IEnumerator WaitAnimationEnd(float time)
    {
        animationEnded = false;
        yield return new WaitForSeconds(time);
        // When an up or down animation ends, the view is treated as done for the manager.
        animationEnded = true;

        timeOverOrSpacePressed = true;
    }

    private void Update()
    {
        // Space is ignored until the up animation has finished, and once the phrase is going down.
        if (animationEnded && _animator.GetBool(controllerState) && data != null && data.CaptureControl) {
            if (Input.GetKeyDown(KeyCode.Space)) {
                Down();
            }
        }
    }

    /// <summary>
    /// Waits for phrase end
    /// </summary>
    private IEnumerator WaitForPhraseEnd()
    {
        // A phrase with Seconds at 0 or below does nothing here.
        if (data != null && data.Seconds > 0) {
            yield return new WaitForSeconds(data.Seconds);
            Down();
            timeOverOrSpacePressed = true;
        }
    }

    /// <summary>
    /// Resets animation, to imedialtely switch animation without UP/DOWN.
    /// </summary>
    private void Cleanup()
    {
        if (!_animator.enabled) _animator.enabled = true;
        _animator.SetBool(controllerState, false);
        Text.enabled = HitSpaceText.enabled = true;
        Text.text = string.Empty;
        // Stopping coroutines cancels timers left over from the previous phrase, so they cannot
        // hide the new one.
        StopAllCoroutines();
        
        // The view reports as showing from here until the phrase times out or Space is pressed.
        timeOverOrSpacePressed = false;
        data = null;
        _downSoundName = null;
    }

    /// <summary>
    /// Show phrase animation
    /// </summary>
    private void Up()
    {
        _animator.SetBool(controllerState, true);
        StartCoroutine(WaitAnimationEnd(0.5f));
    }

    /// <summary>
    /// Hide phrase animation
    /// </summary>
    private void Down()
    {
        _animator.SetBool(controllerState, false);
        if (!string.IsNullOrEmpty(_downSoundName)) {
            SceneSoundManager.PlaySound(_downSoundName);
        }

        StartCoroutine(WaitAnimationEnd(0.25f));
    }

    /// <summary>
    /// Show the the specified phrase.
    /// </summary>
    /// <param name="element">Element.</param>
    public void Show(Dialogue.Phrase element, string downSoundName = null)
    {
        Cleanup();

        data = element;
        Text.text = element.Text;
        HitSpaceText.enabled = element.CaptureControl;

        switch (element.Author)
        {
            case Dialogue.Phrase.AuthorEnum.None:
                // Author is never turned back on here, so a panel that showed a None phrase keeps
                // its icon hidden afterwards.
                Author.enabled = false;
                break;
            case Dialogue.Phrase.AuthorEnum.Hero:
                break;
        }

        // A captured phrase never times out, even when it has Seconds set.
        if (!data.CaptureControl && data.Seconds > 0) {
            StartCoroutine(WaitForPhraseEnd());
        }

        Up();
        
        // Set after Cleanup, which clears it, so only this phrase's hide plays the sound.
        if (!string.IsNullOrEmpty(downSoundName)) {
            _downSoundName = downSoundName;
        }
    }
}
