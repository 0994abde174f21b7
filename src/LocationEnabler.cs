/*
 * Activates every child location, waits for the end of the frame, then starts the Landing of the
 * child named by StartLocation.
 */
using System.Collections;
using UnityEngine;

/// <summary>
/// Class LocationEnabler
/// Enable animation for child locations
/// </summary>
public class LocationEnabler: MonoBehaviour
{
    public string StartLocation = "lighthouse_1";

    private IEnumerator Start()
    {
        for (var i = 0; i < transform.childCount; i++)
        {
            transform.GetChild(i).gameObject.SetActive(true);
        }
        yield return new WaitForEndOfFrame();
        transform.Find(StartLocation).GetComponent<LevelAnim>().PlayForward();
    }
}
