/*
 * Runs the equipment-inspection step, in which the player slides a harness, lifeline or lanyard
 * model and taps its defects. The first GenerateIssues call picks a prefab from the step mode and
 * GameStateData and loads it in LoadHarness, which gathers its HarnessIssue children and hands off
 * to SelectIssues. Later calls, made after SwapHarness, reroll the issues on the same model.
 * SelectIssues activates a random subset, wires their clicks to SelectIssue and tweens the model
 * in. Analyze counts the active issues left unselected, writes the damaged flag into
 * GameStateData, scores the step and schedules cleanup.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

[ExecuteInEditMode]
public class HarnessInspectController : MonoBehaviour {

    //Slider data for harness sliding
    public float mouseDragFactor = 0f;
    public float mouseDragSpeed;
    public float touchDragSpeed;
    private Vector3 prevMousePosition;
    public UnityEngine.Transform draggableObject;
    public float slideRange; //Go 2x from center -slideRange to +slideRange
    bool lerping = false;
    public float lerpTime = 1f;
    /// <summary>
    /// Time spent so far on the current eased move toward endPos, set back to 0 when the move
    /// finishes.
    /// </summary>
    float currentLerpTime = 0f;
    float startPos;
    float endPos;

    /// <summary>
    /// When set, Update places the model from testSliderValue every frame. Because of
    /// ExecuteInEditMode, this also happens outside play mode.
    /// </summary>
    public bool test = false;
    public float testSliderValue = 0f;
    /// <summary>
    /// Lanyards use this instead of slideRange as their zero point, so a lanyard slider value of 0
    /// lands at z = sliderOffset.
    /// </summary>
    public float sliderOffset = 0f;

    //Game pieces
    public string harnessObject_PrefabName;

    public string _6FootWebShockAbsorb_PrefabName;
    public string _5FootSelfRetracting_PrefabName;
    public string _6FootRope_PrefabName;
    public string _Two6FootLanyards_PrefabName;

    public string steelLifeline_PrefabName;
    public float steelLifelineSlideRange;
    public string lifelinePost_PrefabName;
    public float lifelinePostSlideRange;
    public string concreteLifeline_PrefabName;
    public float concreteLifelineSlideRange;

    public string deviceToLoadName;
    public GameObject currentDevice;

    public List<GameObject> possibleIssues = new List<GameObject>();
    /// <summary>
    /// The issues chosen for the current model. Analyze counts how many of them appear in
    /// selectedIssues.
    /// </summary>
    public List<GameObject> activeIssues;
    public List<GameObject> selectedIssues;

    public int minIssues;
    public int maxIssues;
    public int issuesMissed = 0;

    public FallProtectionController game;

    //Tween in and out
    public Vector3 harnessLeaveTargetPos;
    public Vector3 harnessComeInStartPos;
    public Vector3 harnessMiddlePos;
    public TweenPosition harnessTween;
    /// <summary>
    /// Counts the models shown in this inspection: 0 is the first, 1 the one swapped in after a
    /// discard, and 2 or more show a model with no issues. Analyze sets it back to 0.
    /// </summary>
    int currentHarness = 0;

    public TweenAlpha discardButtonTween;
    public ToggleEnabled safeButtonToggle;
    public string swapMessage;

    //Modes
    public bool isLifelineStep;
    public bool isHarnessStep;
    /// <summary>
    /// False until the first GenerateIssues call loads a model. Analyze clears it so the next step
    /// loads a new one.
    /// </summary>
    bool sceneStarted;
    bool loadingHarness;
    public bool canDrag = false;
    public UILabel issueLabel;

    // Use this for initialization
    void Start ()
    {
        // Start hides the discard button and disables the safe button until a model has tweened
        // in.
        game = GameObject.Find("FallProtectionController").GetComponent<FallProtectionController>();

        //Set discard button to hidden
        discardButtonTween.PlayReverse();
        canDrag = false;

        safeButtonToggle.Disable();
    }

    public void GenerateIssues()
    {
        if (!sceneStarted)
        {
            PickObject();
            sceneStarted = true;
        }
        else
        {
            SelectIssues();
        }
    }

    void SelectIssues()
    {
        // Reset hides every issue and clears the previous selections before new ones are chosen.
        Reset();

        possibleIssues.Shuffle();

        int numOfIssuesToMake;
        if (currentHarness == 0)
        {
            // Integer Random.Range excludes its upper bound, so the +1 makes maxIssues reachable:
            // with min 1 and max 3 the count is 1, 2 or 3.
            numOfIssuesToMake = UnityEngine.Random.Range(minIssues, maxIssues + 1);
        }
        else if (currentHarness == 1)
        {
            // Here the excluded upper bound is minIssues, so the swapped-in model gets fewer
            // issues than the first one could: with minIssues 2 it gets 0 or 1.
            numOfIssuesToMake = UnityEngine.Random.Range(0, minIssues); // no min issues to give it to the user
        }
        else
        {
            // From the third model on, every issue is hidden and only the exclusive objects are
            // shown, so the model has no defects.
            for (int i = 0; i < possibleIssues.Count; i++)
            {
                possibleIssues[i].SetActive(false);
                if (possibleIssues[i].GetComponent<HarnessIssue>().exclusiveObject != null)
                {
                    possibleIssues[i].GetComponent<HarnessIssue>().exclusiveObject.SetActive(true);
                }
            }

            ShowHarness();

            return;
        }

        //IMPORTANT - Sometimes the first issue activated will have exclusivity with a later issue => if the first has exclusivity, all other issues will be without it, since the exclusive issue "turns them off"
        List<HarnessIssue> usedExclusiveIssues = new List<HarnessIssue>();
        // Reads possibleIssues by index up to the chosen count, so the prefab needs at least that
        // many HarnessIssue children. Example: shuffled order A, B, C, with B as A's
        // exclusiveIssue and a count of 2. A is taken and B is recorded, so B is skipped and only
        // A becomes active.
        for (int i = 0; i < numOfIssuesToMake;  i++)
        {
            if (usedExclusiveIssues.Contains(possibleIssues[i].GetComponent<HarnessIssue>()) == false)
            {
                activeIssues.Add(possibleIssues[i]);
                if (possibleIssues[i].GetComponent<HarnessIssue>().exclusiveIssue != null)
                {
                    usedExclusiveIssues.Add(possibleIssues[i].GetComponent<HarnessIssue>().exclusiveIssue);
                }
            }
        }

        //Toggle off all possible issues
        for (int i = 0; i < possibleIssues.Count; i++)
        {
            // exclusiveObject is shown here for every issue and hidden again below for the active
            // ones, so exactly one of each pair is visible.
            possibleIssues[i].SetActive(false);
            if (possibleIssues[i].GetComponent<HarnessIssue>().exclusiveObject != null)
            {
                possibleIssues[i].GetComponent<HarnessIssue>().exclusiveObject.SetActive(true);
            }
        }

        //Toggle on active issues
        for (int i = 0; i < activeIssues.Count; i++)
        {
            activeIssues[i].SetActive(true);
            // Until this assignment, onClick is null from Reset, and HarnessIssue ignores clicks
            // while it is null.
            activeIssues[i].GetComponent<HarnessIssue>().onClick = SelectIssue;
            if (activeIssues[i].GetComponent<HarnessIssue>().exclusiveObject != null)
            {
                activeIssues[i].GetComponent<HarnessIssue>().exclusiveObject.SetActive(false);
            }
        }

        ShowHarness();
    }

    void PickObject()
    {
        // isHarnessStep is tested before isLifelineStep, so it wins if both are set. With neither
        // set, the connector chosen in GameStateData is inspected.
        if (isHarnessStep)
        {
            deviceToLoadName = harnessObject_PrefabName;

            StartCoroutine(LoadHarness("InspectionPrefabs/" + deviceToLoadName, new Vector3(.72f, 0.85f, .68f)));
        }
        else if (isLifelineStep)
        {
            if (GameStateData.instance.selectedAnchorPointType == AnchorPointType.AtGradeHorizontalLifeline ||
                GameStateData.instance.selectedAnchorPointType == AnchorPointType.ConcreteAnchorLifeline ||
                GameStateData.instance.selectedAnchorPointType == AnchorPointType.SaggyLifeLine)
            {
                // Each of the two prefabs is picked with a 50% chance, and slideRange follows from
                // the chosen name below. If none of the three names matches, slideRange keeps its
                // previous value.
                deviceToLoadName = UnityEngine.Random.value < .5f ? concreteLifeline_PrefabName : steelLifeline_PrefabName; //choose between steel and concrete
            }
            else if (GameStateData.instance.selectedAnchorPointType == AnchorPointType.ElevatedHorizontalLifeline)
            {
                deviceToLoadName = UnityEngine.Random.value < .5f ? lifelinePost_PrefabName : steelLifeline_PrefabName; //choose between steel and post
            }
            else
            {
                deviceToLoadName = steelLifeline_PrefabName; //Vertical
            }

            if (deviceToLoadName == concreteLifeline_PrefabName)
            {
                slideRange = concreteLifelineSlideRange;
            }
            else if (deviceToLoadName == steelLifeline_PrefabName)
            {
                slideRange = steelLifelineSlideRange;
            }
            else if (deviceToLoadName == lifelinePost_PrefabName)
            {
                slideRange = lifelinePostSlideRange;
            }

            StartCoroutine(LoadHarness("InspectionPrefabs/" + deviceToLoadName, new Vector3(.72f, 1.46f, .68f)));
        }
        else
        {
            if (harnessTween != null)
            {
                // Any model still in view from an earlier load is sent off before the lanyard
                // loads.
                HideHarness(false);
            }

            // Devices not listed here, such as PelicanHook or None, leave deviceToLoadName at
            // whatever value it last held.
            if (GameStateData.instance.selectedConnectorDevice == ConnectorDevice.SelfRetractingLanyard5)
            {
                deviceToLoadName = _5FootSelfRetracting_PrefabName;
            }
            else if (GameStateData.instance.selectedConnectorDevice == ConnectorDevice.WebLanyard6ShkAbsrb3_5)
            {
                deviceToLoadName = _6FootWebShockAbsorb_PrefabName;
            }
            else if (GameStateData.instance.selectedConnectorDevice == ConnectorDevice.RopeLanyard6)
            {
                deviceToLoadName = _6FootRope_PrefabName;
            }
            else if (GameStateData.instance.selectedConnectorDevice == ConnectorDevice.TwoWebLaynards12)
            {
                deviceToLoadName = _Two6FootLanyards_PrefabName;
            }

            StartCoroutine(LoadHarness("InspectionPrefabs/" + deviceToLoadName, new Vector3(.5f, .5f, .5f)));
        }

        
    }

    IEnumerator LoadHarness (string path, Vector3 scale)
    {
        loadingHarness = true;

        // The load happens after a one-frame yield, and the path is relative to a Resources
        // folder.
        yield return null;
        var prefabObj = Resources.Load(path);
        while (prefabObj == null)
        {
            yield return null;
        }
        currentDevice = Instantiate(prefabObj, this.transform) as GameObject;
        // A fixed rotation and the per-type scale passed by PickObject set the model's pose under
        // this transform.
        currentDevice.transform.localRotation = Quaternion.Euler(90f, 180f, 0);
        currentDevice.transform.localScale = scale;

        draggableObject = currentDevice.transform;
        harnessComeInStartPos = currentDevice.transform.localPosition;
        // The entry tween starts at x = -5.62 on the model's own z. harnessMiddlePos takes the
        // same z, so the slide-in moves only along x and y.
        harnessComeInStartPos.x = -5.62f;
        harnessMiddlePos.z = harnessComeInStartPos.z;

        harnessTween = draggableObject.GetComponent<TweenPosition>();

        // The issue list is rebuilt from the new model's HarnessIssue children before SelectIssues
        // shuffles it.
        possibleIssues.Clear();
        HarnessIssue[] foundIssues = currentDevice.GetComponentsInChildren<HarnessIssue>();
        for (int i = 0; i < foundIssues.Length; i++)
        {
            possibleIssues.Add(foundIssues[i].gameObject);
        }
        
        loadingHarness = false;

        SelectIssues();
    }

    public void ShowHarness()
    {
        harnessTween.from = harnessComeInStartPos;
        harnessTween.to = harnessMiddlePos;
        harnessTween.PlayForward_FromBeginning();

        // Dragging and the safe button stay off until the slide-in tween has run for its full
        // duration.
        Task.DeferredCall(harnessTween.duration, () =>
        {
            canDrag = true;
        });
        Task.DeferredCall(harnessTween.duration, safeButtonToggle.Enable);
    }

    public void HideHarness(bool showSwapMessage)
    {
        //Keep user from dragging harness while tweening offscreen
        canDrag = false;

        if (showSwapMessage)
        {
            game.feedback.Show(swapMessage, Feedback.Goodness.Good);
        }

        harnessTween.from = draggableObject.localPosition;
        // Keeping the current z means the exit tween does not move the model along the slider
        // axis.
        harnessLeaveTargetPos.z = draggableObject.localPosition.z;
        harnessTween.to = harnessLeaveTargetPos;

        // The exit starts 1 second after this call, and the drag value is cleared at that same
        // moment.
        Task.DeferredCall(1f, () =>
        {
            harnessTween.PlayForward_FromBeginning();
            mouseDragFactor = 0f;
        });
    }

    public void SwapHarness()
    {
        currentHarness++;
        
        HideHarness(true);

        // 1.2 s covers HideHarness's 1-second delay plus 0.2 s on top of the tween, so Reset and
        // GenerateIssues run once the exit has finished. sceneStarted is still true, so
        // GenerateIssues goes to SelectIssues and reuses the same model with currentHarness one
        // higher.
        Task.DeferredCall(1.2f + harnessTween.duration, () =>
        {
            //Done tweening out
            Reset();
            GenerateIssues();
        });
    }

    public void SelectIssue(GameObject target)
    {
        // Repeated taps on one issue add it only once. Items marked notAnIssue can be selected
        // too, but they do not lower issuesMissed in Analyze.
        if (selectedIssues.Contains(target) == false)
        {
            selectedIssues.Add(target);
        }

        //Toggle discard button when user completes intial select
        discardButtonTween.PlayForward_FromBeginning();
        safeButtonToggle.Disable();

        //Move the slider to the selected issue
        if (isHarnessStep || isLifelineStep)
        {
            // Harness and lifeline models are centred on slideRange while lanyards use
            // sliderOffset, so each kind has its own eased move.
            GotToSliderPos(target.GetComponent<HarnessIssue>().sliderPosition);
        }
        else
        {
            GoToSiderPosLanyard(target.GetComponent<HarnessIssue>().sliderPosition);
        }
        issueLabel.text = target.GetComponent<HarnessIssue>().name;
    }

    public void Analyze()
    {
        //See if the propper issues were selected
        issuesMissed = activeIssues.Count;
        for (int i = 0; i < activeIssues.Count; i++)
        {
            if (selectedIssues.Contains(activeIssues[i]))
            {
                issuesMissed--;
            }
        }

        //Set the appropriate gameStateData based on what we were doing
        if (isHarnessStep)
        {
            GameStateData.instance.harnessIsDamaged = issuesMissed > 0;
        }
        else if (isLifelineStep)
        {
            GameStateData.instance.lifelineIsDamaged = issuesMissed > 0;
        }
        else
        {
            GameStateData.instance.connectorIsDamaged = issuesMissed > 0;
        }

        //Adjust total score
        if (issuesMissed > 0)
        {
            game.AddBadPoints();
        }
        else
        {
            game.AddGoodPoints();
        }

        //Reset the swapper
        currentHarness = 0;

        //Tell FallProtection Controller to continue
        game.EndCurrentStep();
        sceneStarted = false;
        canDrag = false;
        HideHarness(false);

        // Cleanup runs 4 seconds later, after HideHarness's 1-second delay has started the exit
        // tween. Issues are reactivated before the model is destroyed, and UnloadUnusedAssets then
        // lets Unity release assets that are no longer referenced.
        Task.DeferredCall(4f, () =>
        {
            //Reset the possible issues
            Reset();
            for (int i = 0; i < possibleIssues.Count; i++)
            {
                possibleIssues[i].SetActive(true);
            }

            //pop the current instantiated harness
            Destroy(currentDevice.gameObject);

            Resources.UnloadUnusedAssets();
        });
    }

    /// <summary>
    /// Needs a loaded model because it moves draggableObject. Lanyards return to z 4.5, and
    /// harnesses and lifelines to z = slideRange, which is slider value 0.
    /// </summary>
    public void Reset()
    {
        activeIssues.Clear();
        selectedIssues.Clear();

        if (!isHarnessStep && !isLifelineStep)
        {
            //Reset to neg 3 inches position/ or centered on the teacher slider
            draggableObject.localPosition = new Vector3(5, 0, 4.5f);
        }
        else
        {
            draggableObject.localPosition = new Vector3(5, 0, slideRange);
        }

        prevMousePosition = Input.mousePosition;
        mouseDragFactor = 0f;

        for (int i = 0; i < possibleIssues.Count; i++)
        {
            possibleIssues[i].GetComponent<HarnessIssue>().Reset();
            possibleIssues[i].SetActive(false);
        }
    }

    void Update ()
    {
        //Slider
        if (canDrag)
        {
            DragScene();
        }

        if (lerping)
        {
            // t is the fraction of lerpTime that has passed. The polynomial 6t⁵ − 15t⁴ + 10t³ maps
            // 0 to 0, 0.5 to 0.5 and 1 to 1, with zero slope at both ends.
            float t = currentLerpTime / lerpTime;

            // Apply smartstep easing function to t, making it start and end more smoothly
            t = t * t * t * (t * (6f * t - 15f) + 10f);

            // Smoothly shift the object along the slider
            draggableObject.localPosition = new Vector3(0, 0, Mathf.Lerp(startPos, endPos, t));

            // Increment our stopwatch
            currentLerpTime += Time.deltaTime;
            // The position is applied before the time is advanced, so it is set to endPos once the
            // time is up.
            if (currentLerpTime > lerpTime)
            {
                // x and y are set to 0 here and in the slide methods, even though Reset placed the
                // model at x 5.
                draggableObject.localPosition = new Vector3(0, 0, endPos);
                currentLerpTime = lerpTime;
                lerping = false;
                currentLerpTime = 0f;
            }
        }

        if (test)
        {
            if (isHarnessStep || isLifelineStep)
            {
                SlideHarness(testSliderValue);
            }
            else
            {
                SlideLanyard(testSliderValue);
            }
        }
    }

    public void DragScene()
    {
        //touch
        if (Input.touchCount > 0 && UICamera.GetTouch(0).isOverUI == false)
        {
            // Only touch input moves the model. Vertical finger movement times touchDragSpeed,
            // timeScale and 6 is added to mouseDragFactor, and the sum is clamped to 0..1. This
            // stops the model at either end and keeps it still while timeScale is 0.
            mouseDragFactor = Mathf.Clamp(mouseDragFactor + (Input.GetTouch(0).deltaPosition.y * touchDragSpeed * Time.timeScale * 6), 0, 1);
            if (isHarnessStep || isLifelineStep)
            {
                SlideHarness(mouseDragFactor);
            }
            else
            {
                SlideLanyard(mouseDragFactor);
            }
        }
    }

    //Will be used for the harnessInspection to show errors that help/are connected with the target
    void GotToSliderPos(float targetPos)
    {
        // Example with slideRange 2 and targetPos 0.25: shiftAmount is -1 and endPos is 1. The
        // lerp in Update then eases from the current z to that value.
        float shiftAmount = slideRange * -2f * targetPos;
        startPos = draggableObject.transform.localPosition.z;
        endPos = shiftAmount + slideRange;
        lerping = true;
    }

    public void SlideHarness(float value)
    {
        // Maps 0..1 to z from +slideRange down to -slideRange, which is the same formula
        // GotToSliderPos eases toward.
        float shiftAmount = slideRange * -2f * value;

        draggableObject.localPosition = new Vector3(0, 0, shiftAmount + slideRange);
    }

    //For the lanyard, Slider offset so the image will match up with the slider postion, because of pivot issues
    void GoToSiderPosLanyard(float targetPos)
    {
        float shiftAmount = slideRange * -2f * targetPos;
        startPos = draggableObject.transform.localPosition.z;
        // Uses the same scale as the harness version but is centred on sliderOffset: value 0 gives
        // sliderOffset and value 1 gives sliderOffset − 2 × slideRange.
        endPos = shiftAmount + sliderOffset;
        lerping = true;
    }

    public void SlideLanyard (float value)
    {
        float shiftAmount = slideRange * -2f * value;

        draggableObject.localPosition = new Vector3(0, 0, shiftAmount + sliderOffset);
    }
}
