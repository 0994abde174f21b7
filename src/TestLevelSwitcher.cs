/*
 * Cycles through the LevelAnim objects found at start: the first lands immediately, and each
 * Switch takes off the current one, waits a second and lands the next.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Test class TestLevelSwitcher for development purpose.
/// </summary>
public class TestLevelSwitcher : MonoBehaviour
{
    private LevelAnim[] _levels;
    private int _currentIndex;

    private void Start()
    {
        _levels = FindObjectsOfType<LevelAnim>();
        _currentIndex = 0;
        _levels[_currentIndex].PlayForward();
    }

    [ContextMenu("Switch")]
    public void Switch()
    {
        StartCoroutine(DoSwitch());
    }

    private IEnumerator DoSwitch()
    {
        _levels[_currentIndex].PlayBack();
        yield return new WaitForSeconds(1);
        // Wraps to the first level; with 3 levels, index 2 goes to 0.
        _currentIndex = (_currentIndex + 1) % _levels.Length;
        _levels[_currentIndex].PlayForward();
    }
}
