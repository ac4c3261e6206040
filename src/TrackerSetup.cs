/*
 * At Start, hands the SCORM12Tracker on this object to TrackerControl.
 */
using UnityEngine;
using Crucible.Tracking;

[RequireComponent( typeof( SCORM12Tracker ) ) ]
public class TrackerSetup : MonoBehaviour {

    // Use this for initialization
    void Start() {
        TrackerControl.Setup(GetComponent<SCORM12Tracker>());

    }
}
