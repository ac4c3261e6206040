using System;
using System.Collections.Generic;
using UnityEngine;

/// Fires off a list of function calls after a level loads.
/// If you can't load UI at boot, or you have on load project needs that need to be fired off
/// after your level is done loading and initializing attach this script to a gameobject in your
/// level and setup the methods to call in callOnceLevelLoaded
public class OnStreamingLevelLoaded : MonoBehaviour {
    [SerializeField]
    private List<String> levels;
    [SerializeField]
    private List<EventDelegate> events;

    // Polls once per frame until every level can be loaded.
    System.Collections.IEnumerator Start() {
        // Works on a copy so the serialized list is kept; levels are checked in order, at most one
        // per frame.
        var _levels = new List<String>(levels);
        while (_levels.Count > 0) {
            if (Application.CanStreamedLevelBeLoaded(_levels[0])) {
                _levels.RemoveAt(0);
            }
            yield return null;
        }
        // Runs once; with an empty list it fires on the first frame.
        EventDelegate.Execute(events);
    }
}
