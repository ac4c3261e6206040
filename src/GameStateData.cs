/*
 * Keeps one run's choices for the fall-protection scenario in a single shared instance and turns
 * them into a ranked list of failure outcomes. Fields such as selectedConnectorDevice and the
 * damaged flags are set through the static instance, for example by the inspection step's Analyze.
 * GetFailureState reads them, appends a FailureState for each problem it finds and sorts the list
 * so the first entry is the outcome to show. SetDropDudeStats then sets up the falling character
 * from that first entry, so it must run after GetFailureState. Reset clears the per-run results
 * before another attempt.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;


public class GameStateData : MonoBehaviour
{
    //Singleton
    public static GameStateData instance = null;

    //Things saved
    public AnchorPointType selectedAnchorPointType;
    public AnchorPoint selectedAnchorPoint;
    public bool wasIBeamInScene = false;

    //Final Values
    public List<FailureState> failureStates = new List<FailureState>();
    public int buildingHeight = 0;
    public int bridgeType = 0;
    public BuildingType buildingType;
    public float columnLineHeightLoss = 10f;

    //Harness Data
    public bool harnessIsDamaged = false;
    /// <summary>
    /// GetFailureState only tests this list for membership of the leg and chest-strap values, so
    /// duplicate entries change nothing.
    /// </summary>
    public List<HarnessFailurePoint> harnessFailurePoints = new List<HarnessFailurePoint>();

    //General Fall Data
    public float fallHeight = 0f;
    /// <summary>
    /// Together with safetyFactor and workerHeight this sets the clearance needed below the worker,
    /// and SetDropDudeStats also scales it into the rope joint length.
    /// </summary>
    public float lineLength = 0f; // in ft
    public float safetyFactor = 3f;
    public float workerHeight = 6f;
    public float crossArmStrapLengthMod = 1f;
    /// <summary>
    /// Converts feet to scene units for the rope joint: a 6 ft line gives a maxDistance of 6 × 0.24
    /// = 1.44.
    /// </summary>
    public float lineLengthScale = 0.24f; // 0.24 seems to be closest to approximating real lengths

    //Connector Device Data
    public ConnectorDevice selectedConnectorDevice = ConnectorDevice.None;
    public bool connectorIsDamaged = false;

    //Lifeline Data
    public bool lifelineIsDamaged = false;

    //Score tracking
    public static int totalScore;
    /// <summary>
    /// Like totalScore, this is static, so every instance shares it and Reset leaves it alone.
    /// </summary>
    public static bool success;

    /// <summary>
    /// Only the first instance to wake is stored in the static instance, and any later one destroys
    /// its own GameObject. LoadInjuryStrings is called after that check, so it runs for the
    /// duplicate as well.
    /// </summary>
    void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
        else if (instance != this)
        {
            Destroy(gameObject);
        }

        InjuryController.LoadInjuryStrings();
    }

    /// <summary>
    /// Clearing the static reference means no later Awake finds a leftover instance.
    /// </summary>
    void OnApplicationQuit()
    {
        instance = null;
    }

    /// <summary>
    /// Clears the failure list and the inspection results and sets the anchor type back to IBeam.
    /// The building, bridge and fall-constant fields, selectedAnchorPoint and the static score are
    /// kept. GetFailureState appends to failureStates, so this has to run between evaluations or
    /// earlier results stay in the list.
    /// </summary>
    public void Reset()
    {
        failureStates.Clear();
        selectedAnchorPointType = AnchorPointType.IBeam;
        wasIBeamInScene = false;
        harnessIsDamaged = false;
        harnessFailurePoints.Clear();
        fallHeight = 0f;
        lineLength = 0f;
        connectorIsDamaged = false;
        lifelineIsDamaged = false;
        selectedConnectorDevice = ConnectorDevice.None;
    }

    /// <summary>
    /// Reads only failureStates[0], so GetFailureState must run first, and it always leaves at
    /// least one entry. The joint length comes from lineLength. The break force starts high, so the
    /// rope holds unless the top reason is a damaged lanyard or two joined lanyards, where a force
    /// of 1 lets it snap at once. Harness and anchor reasons set flags on the character instead.
    /// Returns true only when the top reason is None, and reasons with no branch here, such as
    /// LanyardTooLong, also return false.
    /// </summary>
    public bool SetDropDudeStats(DropDude dude)
    {
        dude.ropeJoint.maxDistance = lineLength * lineLengthScale;
        dude.ropeJoint.breakForce = 100000f;

        if (failureStates[0].reason == FailureReason.DamagedHarness ||
            failureStates[0].reason == FailureReason.UnbuckledThighStraps)
        {
            dude.badHarness = true;
        }
        else if (failureStates[0].reason == FailureReason.LooseChestStrap)
        {
            dude.badCheststrap = true;
        }
        else if (failureStates[0].reason == FailureReason.DamagedLanyard ||
            failureStates[0].reason == FailureReason.TwoLanyardsTogether)
        {
            dude.ropeJoint.breakForce = 1f;
        }
        else if (failureStates[0].reason == FailureReason.WeakAnchorPoint)
        {
            dude.badAnchorPoint = true;
        }
        else if (failureStates[0].reason == FailureReason.None)
        {
            dude.ropeJoint.breakForce = 100000f;
        }

        if (failureStates[0].reason == FailureReason.None)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Checks append in a fixed order: clearance, anchor type, lifeline, connector damage,
    /// connector kind, harness damage and then straps. A safe entry is added only when none of them
    /// fired. The list is then sorted by the numeric value of FailureReason, so the enum order
    /// decides which problem is returned, not the order of the checks. List.Sort is not stable, so
    /// entries that share a reason may come out in any order.
    /// </summary>
    public FailureState GetFailureState()
    {
        //Fall height must exceed line length + safety factor + worker height
        float fallDistance = lineLength + safetyFactor + workerHeight;
        bool outerSafetyFactorCheck = false;

        // Example with a 6 ft line and the default values: fallDistance is 6 + 3 + 6 = 15. A
        // fallHeight below 12 means the worker reaches the ground even without the buffer. From 12
        // up to just under 15 only the 3 ft buffer is used up, which gives the Close Call entry
        // below.
        if (fallHeight < fallDistance - safetyFactor)
        {
            // Only these five devices add an entry, so with any other selection, such as None, a
            // short fall height records nothing here.
            if (selectedConnectorDevice == ConnectorDevice.PelicanHook)
            {
                failureStates.Add(new FailureState(FailureReason.LanyardTooLong, "Connector Too Long",
                    "The 6' lanyard was too long and the worker slammed into the ground.",
                    "Choose a connection device that minimizes your fall distance."));
            }
            else if (selectedConnectorDevice == ConnectorDevice.SelfRetractingLanyard5)
            {
                failureStates.Add(new FailureState(FailureReason.LanyardTooLong, "Connector Too Long",
                    "The self-retracting lanyard was too long and the worker hit the ground.",
                    "Choose a connection device that minimizes your fall distance."));
            }
            else if (selectedConnectorDevice == ConnectorDevice.RopeLanyard6)
            {
                failureStates.Add(new FailureState(FailureReason.LanyardTooLong, "Connector Too Long",
                    "The 6' rope was too long and the worker fell to the ground.",
                    "Choose a connection device that minimizes your fall distance."));
            }
            else if (selectedConnectorDevice == ConnectorDevice.WebLanyard6ShkAbsrb3_5)
            {
                failureStates.Add(new FailureState(FailureReason.LanyardTooLong, "Connector Too Long",
                    "With the shock absorber, the 6' lanyard was too long.",
                    "Choose a connection device that minimizes your fall distance."));
            }
            else if (selectedConnectorDevice == ConnectorDevice.TwoWebLaynards12)
            {
                failureStates.Add(new FailureState(FailureReason.LanyardTooLong, "Connector Too Long",
                    "Two 6' lanyards strung together were far too long.",
                    "Never string two lanyards together."));
            }

            // This flag is set here but never read.
            outerSafetyFactorCheck = true;
        }
        else if (fallHeight < fallDistance)
        {
            failureStates.Add(new FailureState(FailureReason.WithinSafetyBuffer, "Close Call",
                    "That was a close call. The worker fell within inches of the ground. This is why it's important to add the 3-foot safety buffer to your calculations.",
                    "Remember that this is why it's important to add the 3-foot safety buffer to your calculations."));
        }

        //Check anchor points and determine what to give as failure feedback
        if (selectedAnchorPointType == AnchorPointType.WoodenGuardrail)
        {
            failureStates.Add(new FailureState(FailureReason.WeakAnchorPoint, "Weak Anchor Point",
                    "The guardrail tore loose and dropped the worker to the ground.",
                    "Tie off to an anchor point that will support 5,000 pounds of force or more."));
        }
        else if (selectedAnchorPointType == AnchorPointType.RebarOpenEnded)
        {
            failureStates.Add(new FailureState(FailureReason.WeakAnchorPoint, "Weak Anchor Point",
                    "The connection device slipped off the open-ended rebar and dropped the worker.",
                    "Tie off to an anchor point that will support 5,000 pounds of force or more."));
        }
        else if (selectedAnchorPointType == AnchorPointType.YellowMetalGuardrail)
        {
            failureStates.Add(new FailureState(FailureReason.WeakAnchorPoint, "Weak Anchor Point",
                    "The guardrail tore loose and dropped the worker to the ground.",
                    "Tie off to an anchor point that will support 5,000 pounds of force or more."));
        }
        else if (selectedAnchorPointType == AnchorPointType.BeamClampOnOpenEnded)
        {
            failureStates.Add(new FailureState(FailureReason.WeakAnchorPoint, "Weak Anchor Point",
                    "The beam clamp slipped off the open-ended I-Beam and dropped the worker.",
                    "Tie off to an anchor point that will support 5,000 pounds of force or more."));
        }
        else if (selectedAnchorPointType == AnchorPointType.CrossArmStrapOnBeam)
        {
            // These two anchor types throw away everything logged so far, including the clearance
            // result, so ImproperAnchor takes its place. Checks further down still append after
            // it.
            failureStates.Clear();
            failureStates.Add(new FailureState(FailureReason.ImproperAnchor, "Low Anchor Point",
                    "The cross arm strap was too low, causing the worker to hit the ground.",
                    "Make sure your anchor points won't add extra length to your line through sag."));
        }
        else if (selectedAnchorPointType == AnchorPointType.SaggyLifeLine)
        {
            failureStates.Clear();
            failureStates.Add(new FailureState(FailureReason.ImproperAnchor, "Sag in Life Line",
                    "The life line had too much sag and the worker struck the ground.",
                    "Make sure your anchor points won't add extra length to your line through sag."));
        }


        if (lifelineIsDamaged)
        {
            failureStates.Add(new FailureState(FailureReason.DamagedLifeline, "Damaged Lifeline",
                    "Damage to the lifeline wasn't called out during inspection, and it failed.",
                    "Always inspect your lifeline and connections thoroughly."));
        }

        if (connectorIsDamaged)
        {
            // This wording is used when the selected device matches none of the cases below.
            string lanyardType = "Web Lanyard";
            if (selectedConnectorDevice == ConnectorDevice.PelicanHook)
            {
                // PelicanHook is described to the player as a 6' web lanyard, matching its
                // too-long message above.
                lanyardType = "6' web lanyard";
            }
            else if (selectedConnectorDevice == ConnectorDevice.SelfRetractingLanyard5)
            {
                lanyardType = "self-retracting lanyard";
            }
            else if (selectedConnectorDevice == ConnectorDevice.RopeLanyard6)
            {
                lanyardType = "6' rope lanyard";
            }
            else if (selectedConnectorDevice == ConnectorDevice.WebLanyard6ShkAbsrb3_5)
            {
                lanyardType = "6' web lanyard with shock absorber";
            }
            else if (selectedConnectorDevice == ConnectorDevice.TwoWebLaynards12)
            {
                lanyardType = "two web lanyards";
            }

            failureStates.Add(new FailureState(FailureReason.DamagedLanyard, "Damaged Connector",
                    "Damage to the " + lanyardType + " wasn't called out during inspection, and the lanyard failed.",
                    "Always inspect your connection device thoroughly."));
        }

        // This check is independent of the damage check, so a damaged pair of joined lanyards logs
        // both DamagedLanyard and TwoLanyardsTogether.
        if (selectedConnectorDevice == ConnectorDevice.TwoWebLaynards12)
        {
            failureStates.Add(new FailureState(FailureReason.TwoLanyardsTogether, "Improper Connector",
                    "The hooks holding the two lanyards together failed (they're not meant to be used this way).",
                    "Remember that snap hooks are not meant to hook to each other."));
        }
        else if (selectedConnectorDevice == ConnectorDevice.RopeLanyard6)
        {
            failureStates.Add(new FailureState(FailureReason.RopeLanyard, "Improper Connector",
                    "The rope lanyard provided no shock absorption for the fall.",
                    "Try to use connection devices that have shock absorbers."));
        }

        //Harness choice check
        if (harnessIsDamaged)
        {
            failureStates.Add(new FailureState(FailureReason.DamagedHarness, "Damaged Harness",
                    "Damage to the harness was not identified during inspection and it failed during the fall, dropping the worker to the ground.",
                    "Always inspect your harness thoroughly."));
        }

        //Loose thigh strap check
        if (harnessFailurePoints.Contains(HarnessFailurePoint.LeftLegUnbuckled) ||
            harnessFailurePoints.Contains(HarnessFailurePoint.RightLegUnbuckled))
        {
            // One entry covers either or both legs being unbuckled.
            failureStates.Add(new FailureState(FailureReason.UnbuckledThighStraps, "Unbuckled Thigh Straps",
                    "The thigh straps on the harness weren't buckled, and the worker slipped out, falling to the ground.",
                    "Make sure your thigh straps are buckled and secure."));
        }

        //Unbuckled chest strap check
        if (harnessFailurePoints.Contains(HarnessFailurePoint.ChestStrapLoose))
        {
            failureStates.Add(new FailureState(FailureReason.LooseChestStrap, "Loose Chest Strap",
                    "The chest strap was improperly used, resulting in the worker pitching forward and falling out of the harness.",
                    "Be sure the chest strap on your harness is buckled and tight."));
        }

        //Un-tightened thigh strap check
        if (harnessFailurePoints.Contains(HarnessFailurePoint.LeftLegLoose) ||
            harnessFailurePoints.Contains(HarnessFailurePoint.RightLegLoose))
        {
            failureStates.Add(new FailureState(FailureReason.LooseThighStraps, "Loose Thigh Straps",
                    "The thigh straps were loose.",
                    "Ensure thigh straps are tightened when donning the harness."));
        }

        //High chest strap check
        if (harnessFailurePoints.Contains(HarnessFailurePoint.ChestStrapHigh))
        {
            failureStates.Add(new FailureState(FailureReason.ChestStrapTooHigh, "High Chest Strap",
                    "The chest strap was left too high and jerked up into the worker's face during the fall.",
                    "Be sure the chest strap is not too high on the chest."));
        }


        

        // An empty list here means no check fired, so the None entry is the only one and sorting
        // leaves it first.
        if (failureStates.Count == 0)
        {
            //If no choices were logged as a problem, add a safe message to the list
            failureStates.Add(new FailureState(FailureReason.None, "He's Safe!",
                    "You did everything right, and the worker survives the fall with only minor injuries! A lift is on the way to rescue him.",
                    "No Problems!"));
        }

        //Sort by reason to get the top failure reason
        failureStates.Sort(
            delegate (FailureState x, FailureState y)
            {
                // Compares the underlying enum values, so the reason declared earliest in
                // FailureReason ends up at index 0.
                return x.reason.CompareTo(y.reason);
            }
        );

        Debug.Log("Top Failure: " + failureStates[0].title + ": " + failureStates[0].explanatoryText);

        // This is the same object SetDropDudeStats later reads from index 0 of the list.
        return failureStates[0];
    }
}
