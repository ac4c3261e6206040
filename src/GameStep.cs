/*
 * Serializable description of one scripted step: the event lists run when it starts and ends, the
 * camera pose and field of view, auto-advance timing and background transition settings. The two
 * Execute methods only fire the stored EventDelegate lists, and the other fields are plain data.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class GameStep
{
    public string stepName;
    public List<EventDelegate> stepStartEvents;
    public List<EventDelegate> stepEndEvents;
    public float endEventsDelay = 0f;

    //Camera settings
    public Vector3 cameraPosition;
    public Vector3 cameraRotation;
    public float cameraFov = 70f;

    //Bottom (old top) of scene and camera tween feedback options
    public bool autoAdvance = false;
    public float autoAdvanceWaitTime;

    public Texture bgTexture;
    public Texture transitionOutTexture;
    public Color transitionBackColor;
    public Color transitionFrontColor;
    public bool dontSwapBG = false;

    public void ExecuteStartEvents()
    {
        EventDelegate.Execute(stepStartEvents);
    }

    public void ExecuteEndEvents()
    {
        EventDelegate.Execute(stepEndEvents);
    }
}
