/*
 * Plays the fall protection game end to end through the Play helpers and checks what each round
 * leaves behind: the ranked failure states, the worker's gear, the end screen labels and the
 * badges kept in PlayerPrefs. Each test starts from Play.Reset and loads a bridge scene. It then
 * either clicks through whole rounds, or sets GameStateData fields by hand and asks it for the
 * failure state. PlayerPrefs are stored in a file and read again on every call, so a badge written
 * during a round is what the asserts read afterwards.
 */
using Calnoro.Net;
using UnityEngine;
using Xunit;

public class FallStepTests
{
	[Fact]
	public void SafeGearPushedAndAtRestEndsBasicRoundWithBadge()
	{
		Play.Reset();
		Play.Scene("Bridge_Concrete_2");
		Play.Click("Start");
		Play.Round("Concrete Anchor", "CrossArmStrap", "RetractingLanyard");

		// With nothing wrong, failureStates still holds one entry, titled as a success, and the
		// end screen copies that title.
		Assert.Equal("He's Safe!", GameStateData.instance.failureStates[0].title);
		Assert.Equal("He's Safe!", Play.Find<UILabel>("EndMainLabel").text);
		Assert.Equal("600", Play.Find<UILabel>("EndScoreLabel").text);
		Assert.Equal("3 stars", Play.Find<UITexture>("EndStars").mainTexture.name);
		Assert.Equal("80", Play.Find<UILabel>("EndSafetyRatingLabel").text);
		Assert.Equal("1", Play.Find<UILabel>("EndFallsLabel").text);
		Assert.True(GameStateData.success);
		Assert.Equal(1, PlayerPrefs.GetInt("EarnedBasicBadge"));
		// shouldShowBronzeBadge stays false even though the basic badge was written, and once the
		// round has ended DropOK no longer takes a click.
		Assert.False(Play.Find<FallProtectionController>("FallProtectionController").shouldShowBronzeBadge);
		Assert.False(UICamera.Click("DropOK"));
	}

	[Fact]
	public void WeakAnchorOutranksDamagedHarnessAndTheAnchorGivesWay()
	{
		Play.Reset();
		Play.Scene("Bridge_Concrete_2");
		Play.Click("Start");
		// Leaving the harness unflagged is what produces the DamagedHarness failure asserted
		// below, next to the weak anchor.
		Play.Round("Yellow Guardrail", "CrossArmStrap", "RetractingLanyard", miss: "Harness");

		// Failures are kept in rank order with the weak anchor first, and only that first one is
		// acted out: the rope point turns non-kinematic while the harness flag stays off.
		Assert.Equal(new[] { FailureReason.WeakAnchorPoint, FailureReason.DamagedHarness }, GameStateData.instance.failureStates.ConvertAll(f => f.reason));
		DropDude dude = Play.Find<DropDude>("Worker");
		Assert.True(dude.badAnchorPoint);
		Assert.False(dude.badHarness);
		Assert.False(Play.Find<Rigidbody>("RopeConnectPoint").isKinematic);
		Assert.Equal("Weak Anchor Point", Play.Find<UILabel>("EndMainLabel").text);
		Assert.Equal("Tie off to an anchor point that will support 5,000 pounds of force or more.", Play.Find<UILabel>("EndFeedbackLabel").text);
		Assert.Equal("200", Play.Find<UILabel>("EndScoreLabel").text);
		Assert.False(GameStateData.success);
		Assert.Equal(0, PlayerPrefs.GetInt("EarnedBasicBadge"));
	}

	[Fact]
	public void TopFailureDecidesWhichGearGivesWay()
	{
		Play.Reset();
		Play.Scene();
		Play.Wait(1f);
		GameStateData state = GameStateData.instance;
		DropDude dude = Play.Find<DropDude>("Worker");

		state.Reset();
		state.fallHeight = 40f;
		state.lineLength = 12f;
		state.selectedConnectorDevice = ConnectorDevice.TwoWebLaynards12;
		state.harnessIsDamaged = true;
		// TwoLanyardsTogether outranks the damaged harness set just above it; SetDropDudeStats
		// returns false and sets the joint to breakForce 1 and maxDistance 12 × 0.24 = 2.88,
		// compared to four places.
		Assert.Equal(FailureReason.TwoLanyardsTogether, state.GetFailureState().reason);
		Assert.False(state.SetDropDudeStats(dude));
		Assert.Equal(1f, dude.ropeJoint.breakForce);
		Assert.Equal(12f * 0.24f, dude.ropeJoint.maxDistance, 4);

		// With an acceptable connector, the damaged harness becomes the failure that acts, so
		// after the push and a second of falling the straps object is gone from the scene.
		state.Reset();
		state.fallHeight = 40f;
		state.selectedConnectorDevice = ConnectorDevice.SelfRetractingLanyard5;
		state.lineLength = 5f;
		state.harnessIsDamaged = true;
		state.GetFailureState();
		state.SetDropDudeStats(dude);
		dude.PushOff();
		Play.Wait(1f);
		Assert.Null(GameObject.Find("HarnessStraps"));
	}

	[Fact]
	public void FailuresFromHeightAnchorAndConnector()
	{
		Play.Reset();
		Play.Scene();
		Play.Wait(1f);
		GameStateData state = GameStateData.instance;

		state.Reset();
		// The same line of 5 gives Connector Too Long at a fall height of 10.5 but only Close Call
		// at 12.5.
		state.fallHeight = 10.5f;
		state.lineLength = 5f;
		state.selectedConnectorDevice = ConnectorDevice.SelfRetractingLanyard5;
		Assert.Equal("Connector Too Long", state.GetFailureState().title);
		state.Reset();
		state.fallHeight = 12.5f;
		state.lineLength = 5f;
		state.selectedConnectorDevice = ConnectorDevice.SelfRetractingLanyard5;
		Assert.Equal("Close Call", state.GetFailureState().title);

		state.Reset();
		state.fallHeight = 12.5f;
		state.lineLength = 9.5f;
		state.selectedConnectorDevice = ConnectorDevice.RopeLanyard6;
		state.selectedAnchorPointType = AnchorPointType.CrossArmStrapOnBeam;
		state.GetFailureState();
		// Both failures are kept, the anchor one first, so the whole list of reasons is compared.
		Assert.Equal(new[] { FailureReason.ImproperAnchor, FailureReason.RopeLanyard }, state.failureStates.ConvertAll(f => f.reason));
	}

	/// <summary>
	/// Unlocks the mode with the badge before it, signed in, and plays three rounds on the bridge; the
	/// game is not over before the last, and the bar's label counts each one.
	/// </summary>
	static void ThreeRounds(string mode, string badge, string bridge, string barLabel, string anchor, string anchorage, string connector)
	{
		Play.Reset();
		PlayerPrefs.SetInt(badge, 1);
		WebComms.signedIn = true;
		Play.Scene(bridge);
		Play.Click(mode);
		for (int round = 1; round <= 3; round++)
		{
			// From the second round on, the previous end dialog has to be dismissed first; in
			// round one there is none yet.
			if (round > 1) Play.Click("DropOK");
			// A null end title shows the game has not ended between rounds.
			Assert.Null(Play.Find<UILabel>("EndMainLabel").text);
			Play.Round(anchor, anchorage, connector);
			Play.NextBridge(bridge);
			Assert.Equal(round.ToString(), Play.Find<UILabel>(barLabel).text);
		}
	}

	[Fact]
	public void ExpertStreakOfSafeFallsWinsAndUnlocksHeroic()
	{
		// Three safe expert rounds end as a win with a full safety rating and write the Expert
		// badge.
		ThreeRounds("Expert", "EarnedBasicBadge", "Bridge_Steel_1", "ScoreBar_Expert_Streak", "I-Beam", "BeamClamp", "RetractingLanyard|ShockAbsorbingLanyard");

		Assert.Equal(3, FallProtectionController.currentLoop);
		Assert.Equal("YOU WON!", Play.Find<UILabel>("EndMainLabel").text);
		Assert.Equal("100", Play.Find<UILabel>("EndSafetyRatingLabel").text);
		Assert.Equal(1, PlayerPrefs.GetInt("EarnedExpertBadge"));
		Assert.False(UICamera.Click("DropOK"));
	}

	[Fact]
	public void HeroicThreeUnsafeFallsStrikeOut()
	{
		// The weak guardrail in every round gives three unsafe falls, which ends Heroic mode as a
		// strike-out.
		ThreeRounds("Heroic", "EarnedExpertBadge", "Bridge_Concrete_2", "ScoreBar_Heroic_Strikes", "Yellow Guardrail", "CrossArmStrap", "RetractingLanyard");

		Assert.Equal("YOU STRUCK OUT!", Play.Find<UILabel>("EndMainLabel").text);
		Assert.Equal("3", Play.Find<UILabel>("EndFallsLabel").text);
	}
}
