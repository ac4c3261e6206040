/*
 * Drives the game's menus and screens through the Play helpers and Engine.Tick, checking what a
 * player sees. That covers the opening fade and mute state, which modes unlock, the title card and
 * score bar of a started mode, the time bar, feedback colours, and where Replay and Menu lead.
 * Preferences and the signed-in flag are set before Play.Scene, so the scene reads them as it
 * builds. A false result from UICamera.Click is used to show that a click made at the wrong moment
 * reaches nothing.
 */
using Calnoro;
using Calnoro.Net;
using UnityEngine;
using Xunit;

public class GameTests
{
	/// <summary>
	/// A mode button counts as clickable when its UIButton is enabled.
	/// </summary>
	static bool Clickable(string name) { return Play.Find<UIButton>(name).isEnabled; }

	[Fact]
	public void OpeningFadesInWithSavedMuteAndModesLockedUntilSignedIn()
	{
		Play.Reset();
		PlayerPrefs.SetInt("Muted", 0);
		PlayerPrefs.SetInt("EarnedBasicBadge", 1);
		FallProtectionController game = Play.Scene();
		FaderPanel fader = Play.Find<FaderPanel>("Fader");

		// The fader begins fully opaque and is clear one second later.
		Assert.Equal(1f, fader.tweenAlpha.value);
		Assert.Equal(0f, AudioListener.volume);
		Assert.True(DataSaver.muted);
		Assert.Equal(new Vector3(0f, 5f, -10f), Play.Find<Transform>("3D Camera").position);
		Assert.False(Clickable("Expert"));
		Play.Wait(1f);
		Assert.Equal(0f, fader.tweenAlpha.value);

		// After signing in, the test raises the update flag and ticks one frame before checking;
		// Expert then opens while Heroic stays locked.
		WebComms.signedIn = true;
		game.skillArcadeUI.gameShouldUpdateUnlockStates = true;
		Engine.Tick();
		Assert.True(Clickable("Expert"));
		Assert.False(Clickable("Heroic"));
	}

	[Fact]
	public void StartingExpertShowsTitleCardExpertBarAndFirstStep()
	{
		Play.Reset();
		PlayerPrefs.SetInt("EarnedBasicBadge", 1);
		WebComms.signedIn = true;
		Play.Scene("Bridge_Steel_1");
		Play.Click("Expert");

		Assert.Equal("Fall Protection", Play.Find<UITexture>("TitleCardTexture").mainTexture.name);
		Assert.Equal(GameMode.Expert, FallProtectionController.currentGameMode);
		Assert.Null(GameObject.Find("ScoreBar_Basic"));
		Assert.NotNull(GameObject.Find("ScoreBar_Expert"));
		Assert.False(HHBEDataSchema.gameInMainMenu);
		Play.Wait(1f);
		// A second after starting, the chosen bridge prefab sits as the first child of the spawn
		// point under its clone name.
		Assert.Equal("Bridge_Steel_1(Clone)", Play.Find<Transform>("BridgeSpawnPoint").GetChild(0).name);
		Assert.True(Play.Find<BasicController>("BasicController").runTime);
	}

	[Fact]
	public void TimeBarFillsThenFollowsTimeLeftAndStopsWhilePaused()
	{
		Play.Reset();
		Play.Scene("Bridge_Concrete_2");
		Play.Click("Start");
		UISlider bar = Play.Find<UISlider>("TimeBar");
		BasicController basic = Play.Find<BasicController>("BasicController");

		Play.Wait(1.5f);
		// At 1.5 seconds the bar is compared with 0.5 to one decimal place; two seconds later it
		// must equal remaining time divided by 300, with the countdown already started.
		Assert.Equal(0.5f, bar.value, 1);
		Play.Wait(2f);
		Assert.Equal(basic.remainingGameTime / 300f, bar.value, 4);
		Assert.True(basic.remainingGameTime < 300f);

		Play.Click("Pause");
		float left = basic.remainingGameTime;
		Play.Wait(2f);
		// Pause sets timeScale to 0, so remaining time is unchanged after two seconds and drops
		// again once Resume is clicked.
		Assert.Equal(0f, Time.timeScale);
		Assert.Equal(left, basic.remainingGameTime);
		Play.Click("Resume");
		Play.Wait(1f);
		Assert.True(basic.remainingGameTime < left);
	}

	[Fact]
	public void FeedbackShowsInItsGoodnessColourAndHides()
	{
		Play.Reset();
		FallProtectionController game = Play.Scene();
		Feedback feedback = game.feedback;

		// Each goodness level sets its own colour on the same label, and the last call's text is
		// what remains.
		game.ShowFeedback("Good!", Feedback.Goodness.Good);
		Assert.Equal(feedback.goodColor, feedback.label.color);
		game.ShowFeedback("Not the best anchor.", Feedback.Goodness.Ok);
		Assert.Equal(feedback.okColor, feedback.label.color);
		game.ShowFeedback("That will not hold.", Feedback.Goodness.Bad);
		Assert.Equal(feedback.badColor, feedback.label.color);
		Assert.Equal("That will not hold.", feedback.label.text);
		Assert.True(feedback.anim.enabled);

		feedback.Hide();
		// Half a second after Hide the tween has run to its end factor of 1.
		Play.Wait(0.5f);
		Assert.Equal(1f, feedback.anim.tweenFactor);
	}

	[Fact]
	public void ReplayNagsSignedOutBadgeHolderOnceThenReloads()
	{
		Play.Reset();
		PlayerPrefs.SetInt("EarnedBasicBadge", 1);
		FallProtectionController game = Play.Scene();
		game.EarnBasicBadge();
		Play.Find<EndScreen>("EndScreen").Show();
		Engine.Tick();

		Play.Click("Replay");
		// The first Replay leaves the controller alive; the second reloads the scene, which
		// destroys every object not kept, so the old controller then compares equal to null.
		Play.Wait(1f);
		Assert.True(game != null);
		Play.Click("Replay");
		Play.Wait(1f);
		Assert.True(game == null);
		Play.Click("Start");
		Assert.Equal("Fall Protection", Play.Find<UITexture>("TitleCardTexture").mainTexture.name);
	}

	[Fact]
	public void OutOfTurnClicksReachNothing()
	{
		Play.Reset();
		Play.Scene("Bridge_Concrete_2");
		// Before Start, neither Replay nor Resume responds; after it, Start and DropOK stop
		// responding too.
		Assert.False(UICamera.Click("Replay"));
		Assert.False(UICamera.Click("Resume"));
		Play.Click("Start");
		Play.Wait(0.5f);
		Assert.False(UICamera.Click("Start"));
		Assert.False(UICamera.Click("DropOK"));
		Play.PickAnchorAndDevice("Concrete Anchor", "CrossArmStrap");
		// ConnectionOK does nothing until a connector is picked, and AnchorageOK no longer
		// responds once the anchor step is done.
		Assert.False(UICamera.Click("ConnectionOK"));
		Assert.False(UICamera.Click("AnchorageOK"));

		Play.Click("RetractingLanyard");
		Play.Wait(0.5f);
		Play.Click("ConnectionOK");
		Play.Wait(4f);
		// During the harness step, the earlier connector buttons are dead, and while the harness
		// is being inspected neither an issue nor HarnessSafe takes a click.
		Assert.False(UICamera.Click("HarnessDiscard"));
		Assert.False(UICamera.Click("ShockAbsorbingLanyard"));
		Assert.False(UICamera.Click("ConnectionOK"));
		Play.Inspect("Harness", false);
		Assert.False(UICamera.Click(Play.Find<HarnessInspectController>("InspectHarness").activeIssues[0].name));
		Assert.False(UICamera.Click("HarnessSafe"));
	}

	[Fact]
	public void MenuShowsReturnTitleCardThenLoadsTheLevel()
	{
		Play.Reset();
		FallProtectionController game = Play.Scene();
		Play.Find<EndScreen>("EndScreen").Show();
		Engine.Tick();
		Play.Click("Menu");

		// Menu first shows the Main Menu title card with the scene still in place; 1.5 seconds
		// later the scene has been reloaded.
		Assert.Equal("Main Menu", Play.Find<UITexture>("TitleCardTexture").mainTexture.name);
		Assert.True(game != null);
		Play.Wait(1.5f);
		Assert.True(game == null);
	}
}
