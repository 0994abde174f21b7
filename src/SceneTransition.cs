using System.Collections;
using UnityEngine;
using System.Linq;
using Assets.Scripts;

/// <summary>
/// Class SceneTransition
/// Provides switch between scene animation. For usage, should be attached to trigger collider in scene.
/// </summary>
public class SceneTransition : MonoBehaviour
{
    /// <summary>
    /// Transition direction. Used to play platform respawn animation with proper transition to next scene
    /// </summary>
    public int Direction;

    /// <summary>
    /// Name of current scene (if can determine automatically)
    /// </summary>
    private string CurrentSceneName;

    /// <summary>
    /// Name of next scene
    /// </summary>
    public string NextSceneName;

    private LevelAnim CurrentScene;

    private LevelAnim NextScene;

    #region Start: find scmene by names
    private void Start()
    {
        var st = transform;
        // The search walks up from this object to find the closest LevelAnim, including one on
        // this object itself.
        while (st != null)
        {
            var tmp = st.GetComponent<LevelAnim>();
            st = st.parent;

            if (tmp != null) {
                CurrentSceneName = tmp.name;
                break;
            }
        }
        
        CurrentScene = GetSceneByName(CurrentSceneName);
        NextScene = GetSceneByName(NextSceneName);
    }

    /// <summary>
    /// Gets the scene by name. Name is scene object name!!111!1!!!1!!
    /// </summary>
    /// <returns>The scene by name.</returns>
    /// <param name="sceneName">Scene name.</param>
    private LevelAnim GetSceneByName(string sceneName)
    {
        // The target object needs both the "Scene" tag and an exact name match; finding by tag
        // skips inactive objects.
        var tmp = GameObject.FindGameObjectsWithTag(Tags.Scene).FirstOrDefault(go => go.name == sceneName);
        if (tmp != null) {
            return tmp.GetComponent<LevelAnim>();
        }

        Debug.LogError("Can't find scene with name " + sceneName);
        return null;
    }
    #endregion

    /// <summary>
    /// Switch to next scene
    /// </summary>
    public void Switch()
    {
        StartCoroutine(DoSwitch());
    }

    /// <summary>
    /// Perform direct switch
    /// </summary>
    private IEnumerator DoSwitch()
    {
        // Direction is set before take-off so that the player starts moving as soon as LevelAnim
        // marks the transition in progress.
        LevelAnim.Direction = Direction;
        CurrentScene.PlayBack();
        // The next level starts landing 0.5 s into the take-off, so the two overlap.
        yield return new WaitForSeconds(0.5f);
        NextScene.PlayForward();
    }
}
