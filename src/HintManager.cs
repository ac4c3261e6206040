/*
 * Times and plays UI hints that are looked up by name, with the first match used and unknown names
 * ignored. ShowHint arms a hint. Update then adds frame time to each armed hint that has not been
 * shown and plays its tween once the timer reaches showDelay. HideHint reverses the tween and
 * lengthens the delay before the next showing. ResetHint clears the shown state and marks the hint
 * so that RestartResetHints can show it again at once.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class HintObject {
    public string hintName;
    public UITweener hintTween;
    public float showDelay;
    /// <summary>
    /// Once true, Update stops timing this hint until Reset clears the flag.
    /// </summary>
    public bool showedHint;
    public bool shouldShouldHint;
    public bool wasReset;
    public bool isActive;
    public float timer;

    public void StartTimer() {
        shouldShouldHint = true;
    }
    public void Show() {
        showedHint = true;
        shouldShouldHint = false;
        hintTween.PlayForward();
        isActive = true;
    }
    public void Hide() {
        // Hiding a hint that is neither armed nor shown leaves the tween, timer and isActive
        // untouched.
        if (shouldShouldHint == true || showedHint == true) {
            shouldShouldHint = false;
            // The timer is zeroed so that re-arming waits the full showDelay again; Show itself
            // does not reset it.
            timer = 0;
            hintTween.PlayReverse();
            isActive = false;
        }
    }
    public void Reset() {
        Hide();
        showedHint = false;
        wasReset = true;
    }
}

public class HintManager : MonoBehaviour {
    public List<HintObject> hintObjects = new List<HintObject>();
    public float extraHintDelayMultiplier = 2.0f;
    public float hintDelayMax = 10;
    public bool showHints = true;

    // Update is called once per frame
    void Update() {
        // With hints switched off, armed timers stop advancing rather than being cleared.
        if (showHints == false) return;

        for (int a = 0; a < hintObjects.Count; a++) {
            if (hintObjects[a].shouldShouldHint == true &&
                hintObjects[a].showedHint == false) {
                hintObjects[a].timer += Time.deltaTime;
                if (hintObjects[a].timer >= hintObjects[a].showDelay) {
                    hintObjects[a].Show();
                }
            }
        }

    }

    public void RestartResetHints() { //used if the sim resets, but the restart button doesn't hit the hint manager
        foreach (HintObject x in hintObjects) {
            if (x.wasReset == true) {
                // Show plays the hint at once, skipping the showDelay wait.
                x.Show();
                x.wasReset = false;
            }
        }
    }

    public void ShowHint(string hintName) {
        if (hintObjects.Find(x => x.hintName == hintName) == null) return;
        hintObjects.Find(x => x.hintName == hintName).StartTimer();
    }
    public void HideHint(string hintName) {
        if (hintObjects.Find(x => x.hintName == hintName) == null) return;
        hintObjects.Find(x => x.hintName == hintName).Hide();
        // The delay grows even if Hide did nothing. For example, with multiplier 2 a delay of 3
        // becomes 6, then 12, which the next line caps to hintDelayMax (10).
        hintObjects.Find(x => x.hintName == hintName).showDelay *= extraHintDelayMultiplier;
        if (hintObjects.Find(x => x.hintName == hintName).showDelay >= hintDelayMax) hintObjects.Find(x => x.hintName == hintName).showDelay = hintDelayMax;
    }
    public void ResetHint(string hintName) {
        if (hintObjects.Find(x => x.hintName == hintName) == null) return;
        hintObjects.Find(x => x.hintName == hintName).Reset();
    }
    public bool CheckHintShown(string hintName) {
        if (hintObjects.Find(x => x.hintName == hintName) != null)
            return hintObjects.Find(x => x.hintName == hintName).showedHint;
        return false;
    }

    public bool CheckHintActive(string hintName) {
        if (hintObjects.Find(x => x.hintName == hintName) != null)
            return hintObjects.Find(x => x.hintName == hintName).isActive;
        return false;
    }
}
