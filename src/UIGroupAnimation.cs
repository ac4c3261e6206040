/*
 * Runs a show or hide as two batches of EventDelegates with a delay between them. Toggle picks
 * hide or show from the shown state and is ignored while either sequence is running. Show and Hide
 * themselves only refuse a second run of the same kind, so a show and a hide can overlap when
 * called directly. The shown flag changes only after the delayed batch has run.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UIGroupAnimation : MonoBehaviour {

    public List<EventDelegate> initialShowEvents;
    public float showEventsDelay;
    public List<EventDelegate> delayedShowEvents;

    public List<EventDelegate> initialHideEvents;
    public float hideEventsDelay;
    public List<EventDelegate> delayedHideEvents;

    bool showCoroutineActive;
    bool hideCoroutineActive;

    bool shown;

    public void Toggle() {
        // Ignoring toggles mid-sequence means a quick double press cannot queue the opposite
        // sequence before shown is updated.
        if (showCoroutineActive == true || hideCoroutineActive == true) {
            return;
        } else {
            if (shown == true) {
                Hide();
            } else {
                Show();
            }
        }
    }

    public void Show() {
        if (showCoroutineActive == false) {
            StartCoroutine(show());
        }
    }

    IEnumerator show() {
        showCoroutineActive = true;
        EventDelegate.Execute(initialShowEvents);
        yield return new WaitForSeconds(showEventsDelay);
        EventDelegate.Execute(delayedShowEvents);
        showCoroutineActive = false;
        // shown is set only at the end, so a show that is interrupted by disabling the object
        // leaves the previous state in place.
        shown = true;
    }


    public void Hide() {
        if (hideCoroutineActive == false) {
            StartCoroutine(hide());
        }
    }
    IEnumerator hide() {
        hideCoroutineActive = true;
        EventDelegate.Execute(initialHideEvents);
        yield return new WaitForSeconds(hideEventsDelay);
        EventDelegate.Execute(delayedHideEvents);
        hideCoroutineActive = false;
        // As with show, this flag changes only after the delayed hide events have run.
        shown = false;
    }

    /// <summary>
    /// Going inactive stops a running show or hide, so its flag is cleared here.
    /// </summary>
    void OnDisable() {
        showCoroutineActive = false;
        hideCoroutineActive = false;
    }
}
