/*
 * When clicked, resets the time scale and loads the scene named levelName, and does nothing if
 * that name is empty. If preLoadEvents has entries, they run first and the load is deferred by
 * loadDelay seconds through Task.DeferredCall. Otherwise the scene loads at once.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

/// <summary>
/// Simple script that demonstrates how to load a new level on click.
/// </summary>

[AddComponentMenu("NGUI/Examples/Load Level On Click")]
public class LoadLevelOnClick : MonoBehaviour
{
    public string levelName;
    public float loadDelay = 0;
    public List<EventDelegate> preLoadEvents = new List<EventDelegate>();

    void OnClick()
    {
        if (!string.IsNullOrEmpty(levelName))
        {
            // Time.timeScale carries over between scene loads, so it is set to 1 here and the next
            // scene does not start paused or slowed.
            Time.timeScale = 1;
            if (preLoadEvents.Count > 0)
            {
                EventDelegate.Execute(preLoadEvents);
                Task.DeferredCall(loadDelay, LoadLevel);
            }
            else
            {
                LoadLevel();
            }
        }
    }

    private void LoadLevel()
    {
        SceneManager.LoadScene(levelName);
    }
}
