/*
 * Drives the landing and take-off of one location. Each child gets a legacy Animation holding the
 * Landing and TakeOff clips, plus a VerticalAnimation that parks it at _topPosition, and the
 * children are then played one after another with a short stagger. After landing, the spawners and
 * dialogue points found among the children are started; take-off clears them and switches the
 * children off. The static InProgress and Direction flags are read by the player controller, set
 * by scene transitions and reset on restart.
 */
using System.Collections;
using UnityEngine;
using Assets.Scripts.AI;

/// <summary>
/// Class LevelAnim
/// Animation of next scene from unreal sky. Animation on children elements
/// </summary>
public class LevelAnim : MonoBehaviour
{
    /// <summary>
    /// Set when Show starts and cleared only after a Landing, so a TakeOff leaves it set until the
    /// next location's Landing clears it.
    /// </summary>
    static public bool InProgress;
    static public int Direction;

    private AnimationClip _clip;
    private AnimationClip _clipTakeOff;

    [SerializeField] private string _musicTheme;
    /// <summary>
    /// main enemy spawn point
    /// </summary>
    private SpawnPointDispatcher _spawnPointDispatcher;
    /// <summary>
    /// Hints spawn points
    /// </summary>
    private DialogueSpawnPoint[] _dialogs;

    /// <summary>
    /// The top position animated, while we it unreachable.
    /// </summary>
    [SerializeField] private float _topPosition = 20f;
    /// <summary>
    /// The delay between each platform piece showing
    /// </summary>
    [SerializeField] private float _showDelay = 0.02f;
    /// <summary>
    /// Animation speed multiplier
    /// </summary>
    [SerializeField] private float _animSpeed = 2f;
    /// <summary>
    /// The delay between two animations (i.e. take off and show)
    /// </summary>
    [SerializeField] private float _animWaitingOffset = 0.5f;


    private void Start()
    {
        // Both clips must be loaded before AddAnimators adds them to every child.
        _clip = Resources.Load<AnimationClip>("Landing");
        _clipTakeOff = Resources.Load<AnimationClip>("TakeOff");
        AddAnimators();
        SpawnPhysics();
    }

    private void SpawnPhysics()
    {
        // The physics prefab is looked up in Resources by this object's own name; if none exists,
        // no physics object is made.
        GameObject physRes = Resources.Load<GameObject>(name);
        if (physRes != null) {
            var physGO = (GameObject)Instantiate(physRes);
            physGO.transform.parent = transform;
            physGO.name = "physics";
            // For a location turned by 180 degrees, the physics copy is shifted back by half the
            // platform length.
            if (Mathf.Approximately(transform.localRotation.eulerAngles.y, 180f)) {
                // rotated
                physGO.transform.localPosition = new Vector3(-LevelSetup.Instance.PlatformLength() / 2, 0, 0);
            }
            physGO.SetActive(false);
        }
    }

    /// <summary>
    /// Adds the animation components to children.
    /// </summary>
    private void AddAnimators()
	{
		for (int i = 0; i < transform.childCount; i++) {
			var anim = transform.GetChild(i).gameObject.AddComponent<VerticalAnimation>();
			var chAnim = transform.GetChild(i).gameObject.AddComponent<Animation>();
            chAnim.AddClip(_clip, _clip.name);
            chAnim.AddClip(_clipTakeOff, _clipTakeOff.name);
		    chAnim.playAutomatically = false;
		    chAnim.clip = _clip;
		    chAnim.cullingType = AnimationCullingType.AlwaysAnimate;
			anim.verticalPosition = _topPosition;
			// Called directly so the child moves to _topPosition before the next line deactivates
			// it, after which its own Update no longer runs.
			anim.Update();
			transform.GetChild(i).gameObject.SetActive(false);
		}
	}

    [ContextMenu("TakeOff")]
    public void PlayBack()
    {
        // Stays null until a Show has passed its child loop, so a take-off before any landing
        // skips this clean-up.
        if (_spawnPointDispatcher != null) {
            _spawnPointDispatcher.CleanUp();
        }
        PlayAnim("TakeOff", true);
    }

    [ContextMenu("Landing")]
    public void PlayForward()
    {
        if (!string.IsNullOrEmpty(_musicTheme)) {
            SceneSoundManager.PlayMusic(_musicTheme);
        }
        PlayAnim("Landing", false);
    }

    private void PlayAnim(string animName, bool hideOnEnd)
    {
        StartCoroutine(Show(animName, hideOnEnd));
    }

    private IEnumerator Show(string animName, bool hideOnEnd)
    {
        InProgress = true;

        for (int i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).gameObject.SetActive(true);
            // Only children with an Animation are played and staggered; with 10 of them and a 0.02
            // s delay, the last starts about 0.2 s after the first.
            if (transform.GetChild(i).animation != null)
            {
                foreach (AnimationState state in transform.GetChild(i).animation)
                {
                    state.speed = _animSpeed;
                }
                var anim = transform.GetChild(i).GetComponent<Animation>();
                anim.Play(animName);
                yield return new WaitForSeconds(_showDelay);
            }
        }

        _spawnPointDispatcher = GetComponentInChildren<SpawnPointDispatcher>();
        _dialogs = GetComponentsInChildren<DialogueSpawnPoint>();
        if (hideOnEnd)
        {
            if (_spawnPointDispatcher != null)
            {
                _spawnPointDispatcher.CleanUp();
            }

            if (_dialogs != null)
            {
                foreach (var dialog in _dialogs)
                {
                    dialog.CleanUp();
                }
            }

            // The take-off clips get one second before the children are switched off.
            yield return new WaitForSeconds(1);

            for (int i = 0; i < transform.childCount; i++)
            {
                transform.GetChild(i).gameObject.SetActive(false);
            }
        }
        else
        {
            if (_spawnPointDispatcher != null)
            {
                _spawnPointDispatcher.RequestSpawn();
            }

            if (_dialogs != null)
            {
                foreach (var dialog in _dialogs)
                {
                    if (dialog.IsPlayOnLevelLoad)
                    {
                        dialog.InitiateOnLevelLoad();
                    }
                }
            }
        }

        if (animName == "Landing")
        {
            // The first child's clip length sets the wait: a 2 s clip at speed 2 with a 0.5 s
            // offset clears InProgress 0.5 s after the last child started.
            yield return new WaitForSeconds(transform.GetChild(0).animation[animName].length / _animSpeed - _animWaitingOffset); // miss spike at the end
            InProgress = false;
        }
    }
}
