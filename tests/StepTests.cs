/*
 * Plays the training steps through the scene's own buttons. The Play helpers choose which bridge
 * comes up and click through anchors, devices and inspections. Results are read from
 * BasicController, which holds the score and choice counts, from the shared GameStateData
 * instance, and from the controller's current step. Some tests set GameStateData fields and call a
 * step controller directly, to check one rule without playing the earlier steps.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class StepTests
{
	static BasicController Basic { get { return Play.Find<BasicController>("BasicController"); } }

	static int ActiveIssues(HarnessInspectController inspect)
	{
		// Counts issue components on the current device's model, not entries in activeIssues.
		return inspect.currentDevice.GetComponentsInChildren<HarnessIssue>().Length;
	}

	[Fact]
	public void LifelineAnchorIsScoredAndDetoursThroughLifelineInspection()
	{
		Play.Reset();
		FallProtectionController game = Play.Scene("Bridge_Concrete_1");
		Play.Click("Start");
		Play.Wait(2f);
		// OK stays disabled until an anchor is picked.
		Assert.False(Play.Find<UIButton>("AnchorPointOK").isEnabled);
		Play.Click("Elevated Lifeline");
		Assert.Equal("Select Elevated Lifeline?", Play.Find<UILabel>("AnchorPointLabel").text);
		Play.Wait(0.5f);
		Play.Click("AnchorPointOK");

		// The lifeline pick scores 100, and Bridge_Concrete_1 sets the slab type. The inspection
		// is a detour, so the step index is still 0.
		Assert.Equal(100, Basic.totalScore);
		Assert.Equal(BridgeType.ConcreteSlab, GameStateData.instance.bridgeType);
		Assert.Equal("InspectLifeline", game.currentStepObj.stepName);
		Assert.Equal(0, game.currentStep);
		Play.Inspect("Lifeline", true);
		Assert.Equal("SelectAnchorageDevice", game.currentStepObj.stepName);
		Assert.False(GameStateData.instance.lifelineIsDamaged);
	}

	[Fact]
	public void AnchorageDeviceIsScoredOnTheChosenAnchor()
	{
		Play.Reset();
		FallProtectionController game = Play.Scene("Bridge_Steel_1");
		Play.Click("Start");
		Play.Wait(2f);
		Play.Click("I-Beam");
		Play.Wait(0.5f);
		Play.Click("AnchorPointOK");
		Play.Wait(3f);
		// Three seconds after confirming, the third set of anchorage options has slid fully in.
		Assert.Equal(1f, Play.Find<TweenPosition>("AnchorageOptions3").tweenFactor);
		Play.Click("BeamClamp");
		Assert.Equal("Select Beam Clamp?", Play.Find<UILabel>("AnchorageLabel").text);
		Play.Wait(0.5f);
		Play.Click("AnchorageOK");

		// The beam clamp on the I-beam adds a second 100, for 200.
		Assert.Equal(200, Basic.totalScore);
		Assert.Equal("SelectConnectionDevice", game.currentStepObj.stepName);
	}

	[Fact]
	public void ConnectingDeviceStepBuildsSceneOffersTwoAndScoresTheChoice()
	{
		Play.Reset();
		Play.Scene("Bridge_Concrete_2");
		Play.Click("Start");
		Play.PickAnchorAndDevice("Yellow Guardrail", "CrossArmStrap");

		// The guardrail on this bridge gives a fall height of 21 and spawns the matching building
		// under BuildingSpawnPoint, with two lanyards offered.
		Assert.Equal(21f, GameStateData.instance.fallHeight);
		Assert.Equal("_concrete_18ft_Guardrail(Clone)", Play.Find<Transform>("BuildingSpawnPoint").GetChild(0).name);
		Assert.Equal(2, Play.Find<Transform>("LanyardChoices").childCount);
		Play.Click("RetractingLanyard");
		Play.Wait(0.5f);
		Play.Click("ConnectionOK");
		// The retracting lanyard sets a line length of 5, and the total after all three choices is
		// 100.
		Assert.Equal(5f, GameStateData.instance.lineLength);
		Assert.Equal(ConnectorDevice.SelfRetractingLanyard5, GameStateData.instance.selectedConnectorDevice);
		Assert.Equal(100, Basic.totalScore);
	}

	[Fact]
	public void FallHeightFollowsBridgeAndAnchor()
	{
		Play.Reset();
		Play.Scene();
		Play.Wait(1f);
		SelectConnectionDeviceController connection = Play.Find<SelectConnectionDeviceController>("SelectConnectionDevice");
		// Bridge types are int constants, hence the int first field. Each row gives the fall
		// height and the building prefab that SetupScene must pick.
		var cases = new (int, AnchorPointType, float, string)[]
		{
			(BridgeType.ConcreteSlab, AnchorPointType.ElevatedHorizontalLifeline, 44f, "_concrete_40ft_Lineline"),
			(BridgeType.ConcreteRebar, AnchorPointType.RebarOpenEnded, 21f, "_concrete_18ft_Guardrail"),
			(BridgeType.SteelStandard, AnchorPointType.IBeam, 30f, "_steel_30ft_AtGrade"),
			(BridgeType.SteelCrossArms, AnchorPointType.CrossArmStrapOnBeam, 12.5f, "_steel_17ft_CrossArmStrap"),
			(BridgeType.Piers, AnchorPointType.AtGradeHorizontalLifeline, 13f, "_pier_18ft_AtGrade"),
		};
		foreach (var (bridge, anchor, height, building) in cases)
		{
			GameStateData.instance.bridgeType = bridge;
			GameStateData.instance.selectedAnchorPointType = anchor;
			connection.SetupScene();
			Assert.Equal(height, GameStateData.instance.fallHeight);
			Assert.Equal(building + "(Clone)", connection.currentPrefab.name);
			Assert.Equal(2, Play.Find<Transform>("LanyardChoices").childCount);
		}
	}

	[Fact]
	public void LineLengthAndScoreFollowTheDevice()
	{
		Play.Reset();
		Play.Scene();
		Play.Wait(1f);
		SelectConnectionDeviceController connection = Play.Find<SelectConnectionDeviceController>("SelectConnectionDevice");
		GameStateData state = GameStateData.instance;

		state.buildingHeight = 2;
		connection.SelectWebLanyard6ShkAbsrb3_5();
		connection.Analyze();
		// A building height of 2 with this lanyard gives a line length of 9.5 and a score of 100.
		// Height 1 on a second Analyze leaves the score at 100.
		Assert.Equal(9.5f, state.lineLength);
		Assert.Equal(100, Basic.totalScore);

		state.Reset();
		state.buildingHeight = 1;
		connection.Analyze();
		Assert.Equal(100, Basic.totalScore);

		state.Reset();
		connection.SelectTwoLanyards();
		connection.Analyze();
		// After three Analyze calls, three choices are counted and one is correct.
		Assert.Equal(12f, state.lineLength);
		Assert.Equal(3, Basic.totalNumberOfCoices);
		Assert.Equal(1, Basic.correctChoicesMade);
	}

	[Fact]
	public void HarnessInspectionRollsIssuesSwapsForACleanOneAndSlides()
	{
		Play.Reset();
		Play.Scene("Bridge_Concrete_2");
		Play.Click("Start");
		Play.PickAnchorAndDevice("Concrete Anchor", "CrossArmStrap");
		Play.Click("RetractingLanyard");
		Play.Wait(0.5f);
		Play.Click("ConnectionOK");
		Play.Wait(4f);
		HarnessInspectController harness = Play.Find<HarnessInspectController>("InspectHarness");
		Assert.InRange(ActiveIssues(harness), 1, 2);
		// Issues that exclude each other in pairs: a roll of all four makes one of each pair.
		for (int i = 0; i < 4; i++) harness.possibleIssues[i].GetComponent<HarnessIssue>().exclusiveIssue = harness.possibleIssues[i ^ 1].GetComponent<HarnessIssue>();
		harness.minIssues = harness.maxIssues = 4;
		harness.GenerateIssues();
		Assert.Equal(2, ActiveIssues(harness));
		harness.minIssues = 1;
		Play.Wait(1f);

		GameObject issue = harness.activeIssues[0];
		Play.Click(issue.name);
		Assert.Equal(issue.name, Play.Find<UILabel>("HarnessIssueLabel").text);
		Assert.False(Play.Find<UIButton>("HarnessSafe").isEnabled);
		Play.Click("HarnessDiscard");
		Play.Wait(4f);
		// The replacement device after a discard is expected to come clean.
		Assert.Equal(0, ActiveIssues(harness));

		Input.AddTouch(new Touch { deltaPosition = new Vector2(0f, 10f) });
		Engine.Tick();
		// A touch dragged 10 up moves the device to z = -0.4.
		Assert.Equal(-0.4f, harness.currentDevice.transform.localPosition.z, 4);

		int score = Basic.totalScore;
		Play.Click("HarnessSafe");
		Assert.False(GameStateData.instance.harnessIsDamaged);
		// Calling the clean harness safe adds 100 and leaves it undamaged.
		Assert.Equal(score + 100, Basic.totalScore);
	}

	[Fact]
	public void MissedDeviceIssueFailsTheConnectorNamingIt()
	{
		Play.Reset();
		Play.Scene("Bridge_Concrete_2");
		Play.Click("Start");
		Play.Round("Concrete Anchor", "CrossArmStrap", "RetractingLanyard", miss: "Device");

		Assert.True(GameStateData.instance.connectorIsDamaged);
		// The missed device issue marks the connector damaged, records a failure naming the
		// lanyard, and makes the worker's rope joint break at a force of 1.
		Assert.Equal("Damage to the self-retracting lanyard wasn't called out during inspection, and the lanyard failed.", GameStateData.instance.failureStates[0].explanatoryText);
		Assert.Equal(1f, Play.Find<DropDude>("Worker").ropeJoint.breakForce);
	}

	[Fact]
	public void ConfirmingConnectingDeviceShowsGoodThenEndsTheStep()
	{
		Play.Reset();
		FallProtectionController game = Play.Scene();
		GameObject go = new GameObject("InspectConnectionDevice");
		InspectConnectionDeviceController confirm = go.AddComponent<InspectConnectionDeviceController>();
		confirm.deviceTween = go.AddComponent<TweenPosition>();
		confirm.deviceTween.to = Vector3.one;
		confirm.deviceTween.PlayForward();
		Play.Wait(1.5f);
		// Reset returns the device tween to its start, the origin.
		confirm.Reset();
		Assert.Equal(Vector3.zero, go.transform.localPosition);

		confirm.EndStep();
		Assert.Equal("Good!", game.feedback.label.text);
		Assert.Equal(game.feedback.goodColor, game.feedback.label.color);
		// "Good!" shows in the good color at once, but the step advances only about a second
		// later.
		Assert.Equal(0, game.currentStep);
		Play.Wait(1.1f);
		Assert.Equal(1, game.currentStep);
	}
}
