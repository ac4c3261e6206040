/*
 * Builds the FallProtection scene in code and registers it with the host engine. Register must run
 * first: it creates inactive templates for each bridge, building and inspection device and for the
 * music coordinator, and stores each one under a Resources path and in a by-name dictionary. It
 * then registers Build as the scene's builder. Build creates the scene's objects, wires
 * controllers to each other and to UI buttons through EventDelegate calls, and fills non-public
 * serialized fields by reflection. Build looks templates up by name in that dictionary, so calling
 * it before Register throws.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using Calnoro;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The engine's part of the "FallProtection" scene: the objects, prefabs and inspector wiring, built
/// in code from the game's own components, with blank placeholder art and sound.
/// </summary>
public static class FallProtectionScene
{
	/// <summary>
	/// Templates by object name, filled by Register and read by Build. A later template with the
	/// same name replaces the earlier entry.
	/// </summary>
	static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();

	/// <summary>
	/// Each name needs an entry in anchors, or Register throws on the lookup. The same order fills
	/// the anchor-point controller's prefab list in Build.
	/// </summary>
	static readonly string[] bridges = { "Bridge_Concrete_1", "Bridge_Concrete_2", "Bridge_Concrete_3", "Bridge_Steel_1", "Bridge_Steel_2", "Bridge_Piers_1" };

	/// <summary>Anchor points of each bridge: name, type, goodness, number of anchorage devices offered.</summary>
	static readonly Dictionary<string, (string, AnchorPointType, Feedback.Goodness, int)[]> anchors = new Dictionary<string, (string, AnchorPointType, Feedback.Goodness, int)[]>
	{
		{ "Bridge_Concrete_1", new[] { ("Elevated Lifeline", AnchorPointType.ElevatedHorizontalLifeline, Feedback.Goodness.Good, 2), ("Wooden Guardrail", AnchorPointType.WoodenGuardrail, Feedback.Goodness.Bad, 2), ("Concrete Anchor", AnchorPointType.ConcreteAnchor, Feedback.Goodness.Ok, 2) } },
		{ "Bridge_Concrete_2", new[] { ("Concrete Anchor", AnchorPointType.ConcreteAnchor, Feedback.Goodness.Good, 2), ("Yellow Guardrail", AnchorPointType.YellowMetalGuardrail, Feedback.Goodness.Bad, 2), ("At-Grade Lifeline", AnchorPointType.AtGradeHorizontalLifeline, Feedback.Goodness.Ok, 2) } },
		{ "Bridge_Concrete_3", new[] { ("Rebar Loop", AnchorPointType.RebarLoop, Feedback.Goodness.Good, 2), ("Open-Ended Rebar", AnchorPointType.RebarOpenEnded, Feedback.Goodness.Bad, 2), ("Wooden Guardrail", AnchorPointType.WoodenGuardrail, Feedback.Goodness.Bad, 2) } },
		{ "Bridge_Steel_1", new[] { ("I-Beam", AnchorPointType.IBeam, Feedback.Goodness.Good, 3), ("I-Beam Lifeline", AnchorPointType.IBeamHorizontalLifeline, Feedback.Goodness.Ok, 2), ("Open-Ended Beam Clamp", AnchorPointType.BeamClampOnOpenEnded, Feedback.Goodness.Bad, 3) } },
		{ "Bridge_Steel_2", new[] { ("Column", AnchorPointType.Column, Feedback.Goodness.Good, 3), ("Low Cross Arm Strap", AnchorPointType.CrossArmStrapOnBeam, Feedback.Goodness.Bad, 3), ("Elevated Lifeline", AnchorPointType.ElevatedHorizontalLifeline, Feedback.Goodness.Ok, 2) } },
		{ "Bridge_Piers_1", new[] { ("Concrete Anchor", AnchorPointType.ConcreteAnchor, Feedback.Goodness.Good, 2), ("Saggy Lifeline", AnchorPointType.SaggyLifeLine, Feedback.Goodness.Bad, 2), ("At-Grade Lifeline", AnchorPointType.AtGradeHorizontalLifeline, Feedback.Goodness.Ok, 2) } },
	};

	/// <summary>
	/// Each name is both a template name and the name of a field on
	/// SelectConnectionDeviceController, which Build sets by reflection, so the two must match
	/// character for character.
	/// </summary>
	static readonly string[] buildings = { "_concrete_18ft_atGrade", "_concrete_18ft_Guardrail", "_concrete_40ft_AtGrade", "_concrete_40ft_Guardrail", "_concrete_40ft_Lineline", "_steel_30ft_Guardrail", "_steel_30ft_Lifeline", "_steel_30ft_AtGrade", "_steel_17ft_Guardrail", "_steel_17ft_Lifeline", "_steel_17ft_CrossArmStrap", "_pier_18ft_Anchor", "_pier_18ft_AtGrade" };

	/// <summary>
	/// The keys are template names that the inspection controllers receive as their _PrefabName
	/// values. Each value lists the issue children that template gets, in slider order.
	/// </summary>
	static readonly Dictionary<string, string[]> inspectionIssues = new Dictionary<string, string[]>
	{
		{ "Harness", new[] { "Frayed Webbing", "Burn Mark", "Bent D-Ring", "Torn Stitching" } },
		{ "SteelLifeline", new[] { "Kinked Cable", "Rusted Clamp", "Broken Strand" } },
		{ "LifelinePost", new[] { "Loose Post Bolt", "Cracked Base", "Slack Cable" } },
		{ "ConcreteLifeline", new[] { "Spalled Anchor", "Cut Line", "Missing Thimble" } },
		{ "SelfRetractingLanyard", new[] { "Cracked Housing", "Frayed Lifeline", "Bent Hook" } },
		{ "ShockAbsorbingLanyard", new[] { "Deployed Shock Pack", "Cut Strap", "Bent Hook" } },
		{ "RopeLanyard", new[] { "Worn Rope", "Melted Fibers", "Bent Hook" } },
		{ "TwoLanyards", new[] { "Cut Strap", "Cracked Snap Hook", "Bent Hook" } },
	};

	/// <summary>Registers the placeholder prefabs and the scene's builder with the engine.</summary>
	public static void Register()
	{
		// Clearing first lets Register run again without keeping entries from an earlier call.
		prefabs.Clear();
		foreach (string bridge in bridges)
		{
			GameObject prefab = Prefab(bridge);
			foreach (var (name, type, goodness, devices) in anchors[bridge])
			{
				// The BoxCollider goes on before AnchorPoint, so AnchorPoint.ToggleCollider finds
				// a collider on the same object.
				AnchorPoint point = Add<AnchorPoint>(name, prefab.transform, typeof(BoxCollider));
				point.type = type;
				point.goodness = goodness;
				// Offers enum values from 1 up to the count. Two devices give (AnchorageDevice)1
				// and 2, and the I-Beam's three give 1, 2 and 3. Value 0 is never offered.
				for (int i = 1; i <= devices; i++) point.deviceChoices.Add((AnchorageDevice)i);
			}
			Register("Bridges/" + bridge, prefab);
		}
		// Building templates are empty objects with no children or components.
		foreach (string building in buildings) Register("Buildings/" + building, Prefab(building));
		foreach (var device in inspectionIssues)
		{
			GameObject prefab = Prefab(device.Key);
			prefab.AddComponent<TweenPosition>().duration = 0.5f;
			float slider = 0f;
			foreach (string issueName in device.Value)
			{
				HarnessIssue issue = Add<HarnessIssue>(issueName, prefab.transform, typeof(BoxCollider));
				// Each issue object gets a child named highlight.
				Make("highlight", issue.transform);
				issue.name = issueName;
				// The running position is increased before it is stored, so issues sit at 0.25,
				// 0.5 and 0.75. The four-issue Harness also has one at 1.0, and three-issue
				// devices stop at 0.75.
				issue.sliderPosition = slider += 0.25f;
				// A separate 0.2-second select clip is made for each issue.
				issue.selectSound = Clip("select", 0.2f);
			}
			Register("InspectionPrefabs/" + device.Key, prefab);
		}
		// The coordinator template gets the same two-song playlist that Build later gives the live
		// coordinator.
		GameObject music = Prefab("MusicCoordinator");
		FillPlaylist(music.AddComponent<MusicCoordinator>());
		Register("Prefabs/MusicCoordinator", music);
		// Build does not run here. It runs when the scene is later loaded by name, which Program
		// does right after calling Register.
		SceneManager.Register("FallProtection", Build);
	}

	static GameObject Prefab(string name)
	{
		// Unlike Make, the object starts inactive and gets no parent.
		GameObject go = new GameObject(name);
		go.SetActive(false);
		return go;
	}

	static void Register(string path, GameObject prefab)
	{
		// The path entry serves lookups by Resources path. The bare-name entry serves Build's own
		// lookups.
		Resources.Register(path, prefab);
		prefabs[prefab.name] = prefab;
	}

	static GameObject Make(string name, Transform parent = null)
	{
		GameObject go = new GameObject(name);
		// Passing false keeps the object's local position, rotation and scale as they are, instead
		// of preserving its world pose.
		if (parent != null) go.transform.SetParent(parent, false);
		return go;
	}

	static T Add<T>(string name, Transform parent = null, params Type[] before) where T : Component
	{
		GameObject go = Make(name, parent);
		// The extra components go on first, in the given order, so they already exist when T is
		// added.
		foreach (Type t in before) go.AddComponent(t);
		return go.AddComponent<T>();
	}

	static UILabel Label(string name, Transform parent = null) { return Add<UILabel>(name, parent); }

	static EventDelegate Call(MonoBehaviour target, string method) { return new EventDelegate(target, method); }

	static List<EventDelegate> Calls(params EventDelegate[] calls) { return new List<EventDelegate>(calls); }

	/// <summary>A clickable button whose click calls the given methods.</summary>
	static ToggleEnabled Button(string name, Transform parent, params EventDelegate[] onClick)
	{
		UIButton button = Add<UIButton>(name, parent, typeof(BoxCollider));
		button.onClick.AddRange(onClick);
		// Returns the ToggleEnabled rather than the UIButton. Callers that need the button reach
		// it through GetComponent, as the mute wiring does.
		return button.gameObject.AddComponent<ToggleEnabled>();
	}

	static T Tween<T>(GameObject go, float duration) where T : UITweener
	{
		// Reuses a tween of that type already on the object, so a second call only changes its
		// duration instead of stacking tweens.
		T tween = go.GetComponent<T>() ?? go.AddComponent<T>();
		tween.duration = duration;
		return tween;
	}

	/// <summary>An alpha tween on the object, which starts at its from end.</summary>
	static TweenAlpha Fade(GameObject go, float from, float to, float duration = 0.3f)
	{
		TweenAlpha tween = Tween<TweenAlpha>(go, duration);
		// Setting value along with from puts the object at the start alpha right away. For
		// example, Fade(menu, 1, 0) leaves the menu fully visible until the tween is played.
		tween.value = tween.from = from;
		tween.to = to;
		return tween;
	}

	/// <summary>A position tween that slides the object in from below the screen, where it starts.</summary>
	static TweenPosition Slide(GameObject go)
	{
		TweenPosition tween = Tween<TweenPosition>(go, 0.3f);
		// The from end and the current local position are both set 1000 units below the origin.
		// The to end keeps whatever value the tween already had.
		tween.from = go.transform.localPosition = new Vector3(0f, -1000f, 0f);
		return tween;
	}

	static TweenGroup Group(params UITweener[] tweens) { return new TweenGroup { tweens = tweens }; }

	static Texture2D Texture(string name) { return new Texture2D { name = name }; }

	static AudioClip Clip(string name, float length) { return new AudioClip { name = name, length = length }; }

	/// <summary>Sets a serialized field, private ones included, the way the engine fills them.</summary>
	static void Set(object target, string field, object value)
	{
		// Only instance fields are searched. A name that matches no field makes GetField return
		// null and the call throw, and a value of the wrong type makes SetValue throw.
		target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
	}

	static void FillPlaylist(MusicCoordinator coordinator)
	{
		// Playlist and Song are non-public nested types, so they are found by name and built with
		// Activator's nonPublic flag.
		Type playlistType = typeof(MusicCoordinator).GetNestedType("Playlist", BindingFlags.NonPublic);
		Type songType = typeof(MusicCoordinator).GetNestedType("Song", BindingFlags.NonPublic);
		object playlist = Activator.CreateInstance(playlistType, true);
		// The songs field is cast to IList, so it must already hold a list once the playlist is
		// constructed.
		IList songs = (IList)playlistType.GetField("songs", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(playlist);
		// Makes two songs, each a 90-second clip named after the song.
		foreach (string song in new[] { "Bridge Work Theme", "Steel and Sky" })
		{
			object s = Activator.CreateInstance(songType, true);
			Set(s, "clip", Clip(song, 90f));
			songs.Add(s);
		}
		Set(playlist, "loop", true);
		Set(playlist, "key", "main");
		// The playlist is appended to the coordinator's own playlists list, which must likewise
		// exist already. Calling this twice on one coordinator adds two playlists.
		IList playlists = (IList)typeof(MusicCoordinator).GetField("playlists", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(coordinator);
		playlists.Add(playlist);
	}

	static GameStep Step(string name, Vector3 cameraPosition, Vector3 cameraRotation, params EventDelegate[] start)
	{
		// Each step gets its own fresh event lists, so adding end events to one step later touches
		// no other. Textures are named from the step, for example "Drop background".
		return new GameStep
		{
			stepName = name,
			stepStartEvents = Calls(start),
			stepEndEvents = Calls(),
			cameraPosition = cameraPosition,
			cameraRotation = cameraRotation,
			bgTexture = Texture(name + " background"),
			transitionOutTexture = Texture(name + " done"),
			transitionBackColor = new Color(0.1f, 0.2f, 0.4f),
			transitionFrontColor = new Color(1f, 1f, 1f),
		};
	}

	/// <summary>One inspection step's controller with its safe and discard buttons.</summary>
	static HarnessInspectController Inspection(string name, Transform ui)
	{
		// The controller sits at the scene root, while its Safe and Discard buttons, named from
		// the prefix, go under the UI root. Safe calls Analyze and Discard calls SwapHarness.
		HarnessInspectController inspect = Add<HarnessInspectController>("Inspect" + name);
		inspect.safeButtonToggle = Button(name + "Safe", ui, Call(inspect, "Analyze"));
		ToggleEnabled discard = Button(name + "Discard", ui, Call(inspect, "SwapHarness"));
		// The discard button's fade runs from zero alpha, so the button starts invisible.
		inspect.discardButtonTween = Fade(discard.gameObject, 0f, 1f);
		inspect.issueLabel = Label(name + "IssueLabel", ui);
		inspect.slideRange = 2f;
		inspect.sliderOffset = 1f;
		inspect.touchDragSpeed = 0.01f;
		// Each inspection is set up for one to two issues.
		inspect.minIssues = 1;
		inspect.maxIssues = 2;
		inspect.harnessLeaveTargetPos = new Vector3(1000f, 0f, 0f); // off the screen
		inspect.swapMessage = "Good call! Here's a replacement.";
		return inspect;
	}

	/// <summary>Builds the scene; the engine runs Awake on it once it is built.</summary>
	public static void Build()
	{
		// First, so that its Start applies the saved mute before the mute buttons read it.
		FallProtectionController game = Add<FallProtectionController>("FallProtectionController");
		Transform ui = Make("UI Root").transform;

		// In the Unity API, CameraController's RequireComponent adds a Camera along with it. The
		// anchor-point step reads that Camera back.
		CameraController cameraController = Add<CameraController>("3D Camera");
		GameStateData state = Add<GameStateData>("GameStateData");
		// AudioManager likewise requires an AudioSource, which its Awake fetches.
		Add<AudioManager>("AudioManager");
		FillPlaylist(Add<MusicCoordinator>("MusicCoordinator"));

		StopSplash splash = Add<StopSplash>("Splash", null, typeof(UISprite)); // at the root, as DontDestroyOnLoad keeps it
		// The splash starts opaque and fades to zero over one second.
		splash.splashTween = Fade(splash.gameObject, 1f, 0f, 1f);

		FaderPanel fader = Add<FaderPanel>("Fader", ui);
		// Unlike Fade, this does not reset the tween's current value to its from end.
		fader.tweenAlpha = Tween<TweenAlpha>(fader.gameObject, 0.5f);
		fader.tweenAlpha.from = 0f;
		fader.tweenAlpha.to = 1f;
		fader.sprite = Add<UISprite>("FaderSprite", fader.transform);

		UITexture background = Add<UITexture>("Background", ui);
		// The background's alpha tween runs half a second from zero. The secondary fade and
		// swapTime below use the same half second.
		Tween<TweenAlpha>(background.gameObject, 0.5f).from = 0f;
		SwapTexture swap = background.gameObject.AddComponent<SwapTexture>();
		swap.secondaryTexture = Add<UITexture>("SecondaryBackground", ui);
		swap.secondaryTween = Fade(swap.secondaryTexture.gameObject, 0f, 1f, 0.5f);
		swap.swapTime = 0.5f;

		TransitionPanel titleCard = Add<TransitionPanel>("TitleCard", ui);
		titleCard.frontTexture = Add<UITexture>("TitleCardTexture", titleCard.transform);
		titleCard.background = Add<UISprite>("TitleCardBackground", titleCard.transform);
		// The title card's show group holds a single one-second alpha tween on its front texture.
		titleCard.showTweens = Group(Tween<TweenAlpha>(titleCard.frontTexture.gameObject, 1f));

		Feedback feedback = Add<Feedback>("Feedback", ui);
		feedback.label = Label("FeedbackLabel", feedback.transform);
		// The feedback label's alpha tween lasts 2.5 seconds. The three colors go with the Good,
		// Ok and Bad goodness levels.
		feedback.anim = Tween<TweenAlpha>(feedback.label.gameObject, 2.5f);
		feedback.goodColor = new Color(0.2f, 0.8f, 0.2f);
		feedback.okColor = new Color(1f, 0.8f, 0.1f);
		feedback.badColor = new Color(0.9f, 0.1f, 0.1f);

		SkillArcadeUIManager platform = Add<SkillArcadeUIManager>("SkillArcadeUI", ui);
		BasicController basic = Add<BasicController>("BasicController");

		// Basic mode's bar is a plain object holding the score label, while Expert and Heroic use
		// ScoreBar components.
		GameObject scoreBarBasic = Make("ScoreBar_Basic", ui);
		basic.scoreLabel = Label("ScoreLabel", scoreBarBasic.transform);
		ScoreBar scoreBarExpert = Add<ScoreBar>("ScoreBar_Expert", ui);
		ScoreBar scoreBarHeroic = Add<ScoreBar>("ScoreBar_Heroic", ui);
		foreach (ScoreBar bar in new[] { scoreBarExpert, scoreBarHeroic })
		{
			bar.streakLabel = Label(bar.name + "_Streak", bar.transform);
			bar.strikeLabel = Label(bar.name + "_Strikes", bar.transform);
			// The Expert and Heroic bars start inactive, so only the basic bar is active when the
			// scene is built.
			bar.gameObject.SetActive(false);
		}

		// UISlider is added ahead of the TimeBarController on the same object.
		TimeBarController timeBar = Add<TimeBarController>("TimeBar", ui, typeof(UISlider));
		timeBar.game = basic;

		EndScreen endScreen = Add<EndScreen>("EndScreen", ui);
		// These EndScreen fields are set by reflection, which reaches non-public ones. The two
		// labels that follow are assigned directly.
		Set(endScreen, "mainLabel", Label("EndMainLabel", endScreen.transform));
		Set(endScreen, "scoreLabel", Label("EndScoreLabel", endScreen.transform));
		Set(endScreen, "feedbackLabel", Label("EndFeedbackLabel", endScreen.transform));
		endScreen.safetyFactorLabel = Label("EndSafetyRatingLabel", endScreen.transform);
		endScreen.fallsLabel = Label("EndFallsLabel", endScreen.transform);
		UITexture stars = Add<UITexture>("EndStars", endScreen.transform);
		Set(endScreen, "starsTexture", stars);
		// One texture for each star count, from zero to three.
		Set(endScreen, "zeroStars", Texture("0 stars"));
		Set(endScreen, "oneStar", Texture("1 star"));
		Set(endScreen, "twoStars", Texture("2 stars"));
		Set(endScreen, "threeStars", Texture("3 stars"));
		endScreen.onStart = Group(Fade(endScreen.gameObject, 0f, 1f, 0.5f));
		endScreen.startButtonPressed = Group();
		endScreen.menuButtonPressed = Group();

		basic.endScreen = endScreen;
		basic.feedback = feedback;
		basic.timer = timeBar;
		basic.countdown = Label("Countdown", ui);
		basic.timeSetup = Label("TimeSetup", ui);
		basic.countdownTweens = Group();
		basic.timeSetupTweens = Group();
		basic.countdownEndEvents = Calls();
		// Total and remaining time both start at 300 seconds, so none of the time is used when the
		// scene is built.
		basic.totalGameTime = 300f;
		basic.remainingGameTime = 300f;
		// The thresholds descend. For example, a score of 450 lies between the two-star value of
		// 400 and the three-star value of 600.
		basic.minScoreRequired_ThreeStars = 600;
		basic.minScoreRequired_TwoStars = 400;
		basic.minScoreRequired_OneStar = 200;

		// Step 0: pick an anchor point on a random bridge.
		SelectAnchorPointController anchorPoint = Add<SelectAnchorPointController>("SelectAnchorPoint");
		// Bridge templates come from the by-name dictionary in bridges order. A missing key here
		// means Register has not run.
		anchorPoint.spawnPoint = Make("BridgeSpawnPoint").transform;
		anchorPoint.anchorPointPrefabs = new List<GameObject>();
		foreach (string bridge in bridges) anchorPoint.anchorPointPrefabs.Add(prefabs[bridge]);
		anchorPoint.usedPrefabs = new List<GameObject>();
		anchorPoint.camera3D = cameraController.GetComponent<Camera>();
		anchorPoint.cameraMaxRot = 20f;
		anchorPoint.touchDragSpeed = 0.01f;
		anchorPoint.okButtonToggle = Button("AnchorPointOK", ui, Call(anchorPoint, "ConfirmSelection"));
		anchorPoint.okButtonToggle.GetComponent<Collider>().enabled = false;
		anchorPoint.buttonLabel = Label("AnchorPointLabel", anchorPoint.okButtonToggle.transform);
		anchorPoint.okButtonContainerTween = Slide(anchorPoint.okButtonToggle.gameObject);

		// The lifeline inspection is built like the others but is kept out of the main step list.
		// It is attached to possibleLifeLineInspection further down.
		HarnessInspectController lifeline = Inspection("Lifeline", ui);
		lifeline.isLifelineStep = true;
		// These three names match inspectionIssues keys, so each one names a template registered
		// under InspectionPrefabs.
		lifeline.steelLifeline_PrefabName = "SteelLifeline";
		lifeline.lifelinePost_PrefabName = "LifelinePost";
		lifeline.concreteLifeline_PrefabName = "ConcreteLifeline";
		lifeline.steelLifelineSlideRange = 2f;
		lifeline.lifelinePostSlideRange = 1.5f;
		lifeline.concreteLifelineSlideRange = 2.5f;

		// Step 1: pick an anchorage device.
		SelectAnchorDeviceController anchorDevice = Add<SelectAnchorDeviceController>("SelectAnchorageDevice");
		// Both option layouts start below the screen. Each one gets its own buttons in the loop
		// below.
		anchorDevice.anchorageOptionsTween_3 = Slide(Make("AnchorageOptions3", ui));
		anchorDevice.anchorageOptionsTween_2 = Slide(Make("AnchorageOptions2", ui));
		anchorDevice.okButtonToggle = Button("AnchorageOK", ui, Call(anchorDevice, "ConfirmSelection"));
		anchorDevice.selectButtonTween = Slide(anchorDevice.okButtonToggle.gameObject);
		anchorDevice.selectButtonLabel = Label("AnchorageLabel", anchorDevice.okButtonToggle.transform);
		anchorDevice.uiPanelTween = Tween<TweenAlpha>(anchorDevice.gameObject, 0.3f);
		// Each layout holds its own buttons; two-choice anchor points list the cross arm strap and the beam clamp.
		foreach (TweenPosition layout in new[] { anchorDevice.anchorageOptionsTween_3, anchorDevice.anchorageOptionsTween_2 })
		{
			Button("CrossArmStrap", layout.transform, Call(anchorDevice, "SelectCrossArm"));
			Button("BeamClamp", layout.transform, Call(anchorDevice, "SelectBeamClamp"));
		}
		Button("Lanyard", anchorDevice.anchorageOptionsTween_3.transform, Call(anchorDevice, "SelectLanyard"));

		// Step 2: pick a connecting device; only the four with an inspection prefab are offered.
		SelectConnectionDeviceController connection = Add<SelectConnectionDeviceController>("SelectConnectionDevice");
		TweenAlpha lanyardPanel = Fade(Make("LanyardPanel", ui), 0f, 1f);
		connection.buttonDisplayGrid = Add<UIGrid>("LanyardChoices", lanyardPanel.transform);
		connection.buttonStorageGrid = Add<UIGrid>("LanyardStorage", ui);
		// The storage grid is inactive, so the four lanyard buttons created under it start hidden.
		connection.buttonStorageGrid.gameObject.SetActive(false);
		GameObject retracting = Button("RetractingLanyard", connection.buttonStorageGrid.transform, Call(connection, "SelectRetractingLanyard5")).gameObject;
		GameObject shockAbsorbing = Button("ShockAbsorbingLanyard", connection.buttonStorageGrid.transform, Call(connection, "SelectWebLanyard6ShkAbsrb3_5")).gameObject;
		GameObject rope = Button("RopeLanyard", connection.buttonStorageGrid.transform, Call(connection, "SelectRopeLanyard6")).gameObject;
		GameObject twoLanyards = Button("TwoLanyards", connection.buttonStorageGrid.transform, Call(connection, "SelectTwoLanyards")).gameObject;
		// Each lanyard button also gets a UIToggle, on top of the BoxCollider, UIButton and
		// ToggleEnabled it already has.
		foreach (GameObject choice in new[] { retracting, shockAbsorbing, rope, twoLanyards }) choice.AddComponent<UIToggle>();
		connection.allLanyardButtons = new List<GameObject> { retracting, shockAbsorbing, rope, twoLanyards };
		// Each tuple is (good buttons, bad buttons). The assignments below copy list references,
		// so the two bridges given tall share the same two lists, and the four given low share one
		// pair. Changing one bridge's list also changes its partners' lists.
		var tall = (new List<GameObject> { retracting, shockAbsorbing }, new List<GameObject> { rope, twoLanyards });
		// In the low pair only the retracting lanyard counts as good. In the tall pair the
		// shock-absorbing lanyard is good too.
		var low = (new List<GameObject> { retracting }, new List<GameObject> { shockAbsorbing, rope, twoLanyards });
		(connection._concrete1_GoodLanyardButtons, connection._concrete1_BadLanyardButtons) = tall;
		(connection._steel1_GoodLanyardButtons, connection._steel1_BadLanyardButtons) = tall;
		(connection._concrete2_GoodLanyardButtons, connection._concrete2_BadLanyardButtons) = low;
		(connection._concrete3_GoodLanyardButtons, connection._concrete3_BadLanyardButtons) = low;
		(connection._steel2_GoodLanyardButtons, connection._steel2_BadLanyardButtons) = low;
		(connection._piers1_GoodLanyardButtons, connection._piers1_BadLanyardButtons) = low;
		// Each building name is set by reflection on the connection controller's field of the same
		// name, taking the registered template as its value.
		foreach (string building in buildings) Set(connection, building, prefabs[building]);
		connection.buildingSpawnPoint = Make("BuildingSpawnPoint");
		connection.heightText = Add<TextMesh>("HeightText");
		// The OK button sits inside the lanyard panel and calls Analyze. Its slide tween is
		// stored, and the label hangs off the tween's object.
		connection.analyzeButtonTween = Slide(Button("ConnectionOK", lanyardPanel.transform, Call(connection, "Analyze")).gameObject);
		connection.buttonLabel = Label("ConnectionLabel", connection.analyzeButtonTween.transform);

		// Steps 3 and 4: inspect the harness, then the connecting device.
		HarnessInspectController harness = Inspection("Harness", ui);
		// isHarnessStep and the harness prefab name are the only settings that set this inspection
		// apart from the device inspection.
		harness.isHarnessStep = true;
		harness.harnessObject_PrefabName = "Harness";
		HarnessInspectController lanyard = Inspection("Device", ui);
		// All four device names match inspectionIssues keys and the four lanyard buttons made for
		// step 2.
		lanyard._5FootSelfRetracting_PrefabName = "SelfRetractingLanyard";
		lanyard._6FootWebShockAbsorb_PrefabName = "ShockAbsorbingLanyard";
		lanyard._6FootRope_PrefabName = "RopeLanyard";
		lanyard._Two6FootLanyards_PrefabName = "TwoLanyards";

		// Step 5: the drop.
		SetupScene setupScene = Add<SetupScene>("DropScene");
		// One child per building kind, all under the drop scene object.
		setupScene.concrete40Object = Make("Concrete40", setupScene.transform);
		setupScene.concrete18Object = Make("Concrete18", setupScene.transform);
		setupScene.steel30Object = Make("Steel30", setupScene.transform);
		setupScene.steel17Object = Make("Steel17", setupScene.transform);
		setupScene.pierObject = Make("Piers", setupScene.transform);
		// The drop scene gets the top controller, which is the first object Build creates.
		setupScene.game = game;

		Rigidbody anchorBody = Add<Rigidbody>("RopeConnectPoint", null, typeof(BoxCollider));
		// Kinematic, without gravity and with its collider off, the connect point stays at (0, 2,
		// 0).
		anchorBody.isKinematic = true;
		anchorBody.useGravity = false;
		anchorBody.GetComponent<Collider>().enabled = false;
		anchorBody.transform.position = new Vector3(0f, 2f, 0f);

		// BoxCollider and Animator go on before DropDude.
		DropDude dude = Add<DropDude>("Worker", null, typeof(BoxCollider), typeof(Animator));
		dude.rigidbodies = new List<Rigidbody>();
		foreach (string limb in new[] { "Hips", "Chest", "Legs", "Back" })
		{
			Rigidbody body = Add<Rigidbody>(limb, dude.transform);
			// Each limb is a child with its own Rigidbody and a drag of 4.
			body.drag = 4f;
		}
		// FindChild looks the limbs up by the names used in the loop above, so renaming a limb
		// there breaks these lookups.
		dude.pushingPointRigidbody = dude.transform.FindChild("Hips").GetComponent<Rigidbody>();
		dude.upperPushPoint = dude.transform.FindChild("Chest").GetComponent<Rigidbody>();
		dude.ropeJoint = dude.transform.FindChild("Back").gameObject.AddComponent<SpringJoint>();
		// The worker's starting position (0, 2, -1) is one unit from the connect point at (0, 2,
		// 0), which equals the rope joint's maxDistance of 1.
		dude.ropeJoint.maxDistance = 1f;
		Add<LineRenderer>("Line", dude.transform);
		dude.pushPower = 900f;
		dude.startingPos = new Vector3(0f, 2f, -1f);
		dude.startingRot = Quaternion.identity;
		dude.hintArrow = Make("HintArrow", dude.transform);
		dude.damagedHarnessObjects = new[] { Make("HarnessStraps", dude.transform) };
		dude.badChestStrapObjects = new[] { Make("ChestStrap", dude.transform) };
		dude.pushSounds = new[] { Clip("push", 0.5f), Clip("yell", 0.8f) };
		DropDudeController drop = Add<DropDudeController>("Drop");
		drop.dude = dude;
		// The drop's OK button calls the drop scene's Ok_OnClick, not a method on the
		// DropDudeController.
		drop.okButtonTween = Slide(Button("DropOK", ui, Call(setupScene, "Ok_OnClick")).gameObject);

		// The steps and their start events, as the inspector wires them; each runs the clock.
		game.gameSteps = new List<GameStep>
		{
			Step("SelectAnchorPoint", new Vector3(0f, 5f, -10f), new Vector3(20f, 0f, 0f), Call(state, "Reset"), Call(anchorPoint, "SpawnNewScene"), Call(anchorPoint, "StartStep"), Call(basic, "StartGame")),
			Step("SelectAnchorageDevice", new Vector3(2f, 3f, -4f), new Vector3(10f, 0f, 0f), Call(anchorDevice, "Reset"), Call(anchorDevice, "ShowOptions"), Call(basic, "StartGame")),
			Step("SelectConnectionDevice", new Vector3(-2f, 3f, -4f), new Vector3(10f, 10f, 0f), Call(connection, "Reset"), Call(connection, "SetupScene"), Call(lanyardPanel, "PlayForward"), Call(basic, "StartGame")),
			Step("InspectHarness", new Vector3(0f, 1f, -3f), Vector3.zero, Call(harness, "GenerateIssues"), Call(basic, "StartGame")),
			Step("InspectConnectionDevice", new Vector3(0f, 1f, -3f), Vector3.zero, Call(lanyard, "GenerateIssues"), Call(basic, "StartGame")),
			Step("Drop", new Vector3(0f, 8f, -15f), new Vector3(25f, 0f, 0f), Call(setupScene, "ShowBuilding"), Call(drop, "StartStep"), Call(basic, "StartGame")),
		};
		// The indices here and below follow the list order: 0 is the anchor point, 2 the
		// connection device, 3 and 4 the inspections, and 5 the drop. Reordering the list breaks
		// them.
		game.gameSteps[0].stepEndEvents.Add(Call(anchorPoint, "Reset"));
		game.gameSteps[0].endEventsDelay = 1f;
		// Only the drop step loses the transition-out texture that Step gives every step.
		game.gameSteps[5].transitionOutTexture = null;
		// The lifeline step stays outside gameSteps and has its own intro texture, set on the next
		// line.
		game.possibleLifeLineInspection = Step("InspectLifeline", new Vector3(0f, 1f, -3f), Vector3.zero, Call(lifeline, "GenerateIssues"), Call(basic, "StartGame"));
		game.lifelineIntroTrasitionPanel = Texture("Inspect the lifeline");
		// Each step hides its own buttons when it ends.
		game.gameSteps[2].stepEndEvents.Add(Call(lanyardPanel, "PlayReverse"));
		// The drop's OK button slides back out when the drop step ends.
		game.gameSteps[5].stepEndEvents.Add(Call(drop.okButtonTween, "PlayReverse"));
		// For each inspection, the lifeline one included, ending its step fades the discard button
		// out and disables the safe button.
		foreach (var (step, inspect) in new[] { (game.possibleLifeLineInspection, lifeline), (game.gameSteps[3], harness), (game.gameSteps[4], lanyard) })
			step.stepEndEvents.AddRange(new[] { Call(inspect.discardButtonTween, "PlayReverse"), Call(inspect.safeButtonToggle, "Disable") });

		game.basicController = basic;
		game.cameraController = cameraController;
		game.bgSwapTexture = swap;
		game.transitionPanelController = titleCard;
		game.introTransitionPanel = Texture("Fall Protection");
		game.introColorBack = new Color(0.1f, 0.2f, 0.4f);
		game.introColorFront = new Color(1f, 1f, 1f);
		game.returnToMenuTransitionPanel = Texture("Main Menu");
		game.returnColorBack = new Color(0f, 0f, 0f);
		game.returnColorFront = new Color(1f, 1f, 1f);
		game.feedback = feedback;
		// Decision points follow Feedback.Goodness: 100 for Good, 50 for Ok and 0 for Bad. A safe
		// result is worth 200 and a failed one 0.
		game.pointsPerGoodDecision = 100;
		game.pointsPerOKDecision = 50;
		game.pointsPerBadDecision = 0;
		game.pointsForSafe = 200;
		game.pointsForFail = 0;
		// Expert needs a streak of 3 and Heroic a streak of 5.
		game.streakNeededToWin_Expert = 3;
		game.streamNeededToWin_Heroic = 5;
		game.scoreBar_Basic = scoreBarBasic;
		game.scoreBar_Expert = scoreBarExpert;
		game.scoreBar_Heroic = scoreBarHeroic;
		game.skillArcadeUI = platform;
		game.bronzeBadgeTitle = "Safety Basics";
		game.bronzeBadgeDesc = "You finished Basic mode and unlocked Expert mode.";
		game.bronzeBadgeSprite = Texture("Bronze badge");
		game.fader = fader;

		// Menu and in-game buttons; a mode's button hides the menu, and the pause panel holds Resume.
		TweenAlpha menuPanel = Fade(Make("MenuPanel", ui), 1f, 0f);
		// Each mode button starts its game, starts the timer fill-up, and plays the menu's fade
		// from 1 to 0, in that order.
		Button("Start", menuPanel.transform, Call(game, "StartGame"), Call(basic, "StartTimerFillUp"), Call(menuPanel, "PlayForward"));
		// Only the Expert and Heroic buttons are stored on the controller. The Start button is
		// not.
		game.expertModeButton = Button("Expert", menuPanel.transform, Call(game, "StartExpertGame"), Call(basic, "StartTimerFillUp"), Call(menuPanel, "PlayForward"));
		game.heroicModeButton = Button("Heroic", menuPanel.transform, Call(game, "StartHeroicGame"), Call(basic, "StartTimerFillUp"), Call(menuPanel, "PlayForward"));
		// Both toggles are created with no click calls, and the loop below adds them.
		ToggleEnabled mute = Button("Mute", ui);
		ToggleEnabled unmute = Button("Unmute", ui);
		foreach (ToggleEnabled button in new[] { mute, unmute })
		{
			// Both MuteButtons hold both toggles. The mute flag is true only on the Mute button's
			// component.
			MuteButton muteButton = button.gameObject.AddComponent<MuteButton>();
			muteButton.mute = button == mute;
			muteButton.muteButtonToggle = mute;
			muteButton.unmuteButtonToggle = unmute;
			// A click runs Mute_OnClick, then disables the clicked toggle and enables the other
			// one. Clicking Mute disables Mute and enables Unmute, and clicking Unmute does the
			// reverse.
			button.GetComponent<UIButton>().onClick.AddRange(new[] { Call(muteButton, "Mute_OnClick"), Call(button == mute ? mute : unmute, "Disable"), Call(button == mute ? unmute : mute, "Enable") });
		}
		TweenAlpha pausePanel = Fade(Make("PausePanel", ui), 0f, 1f);
		// Pause fades the pause panel in from zero. Resume, which sits inside that panel, plays
		// the same fade in reverse.
		Button("Pause", ui, Call(basic, "PauseButton_OnClick"), Call(pausePanel, "PlayForward"));
		Button("Resume", pausePanel.transform, Call(basic, "Unpause_OnClick"), Call(pausePanel, "PlayReverse"));
		ToggleEnabled replay = Button("Replay", endScreen.transform, Call(game, "ReplayButton_OnClick"));
		replay.Disable(); // EndScreen.Show enables it
		// The replay toggle reaches EndScreen's restartButton field by reflection.
		Set(endScreen, "restartButton", replay);
		// BoxCollider and UIButton go on before ShareController, so the button's click list can be
		// filled on the next line.
		ShareController share = Add<ShareController>("Share", endScreen.transform, typeof(BoxCollider), typeof(UIButton));
		share.GetComponent<UIButton>().onClick.Add(Call(share, "ShareButton_OnClick"));
		share.successShareCaption = "I passed fall protection training!";
		// The success text carries a {0} slot.
		share.successShareText = "I scored {0} points keeping a bridge worker safe.";
		share.failShareCaption = "Fall protection training";
		share.failShareText = "My worker fell. Time to review my gear and try again.";
		LoadLevelOnClick menu = Add<LoadLevelOnClick>("Menu", endScreen.transform, typeof(BoxCollider));
		// The menu button reloads this same FallProtection scene after a one-second delay. The
		// return-to-menu transition is queued as a pre-load event.
		menu.levelName = "FallProtection";
		menu.loadDelay = 1f;
		menu.preLoadEvents.Add(Call(game, "PlayReturnToMenuTransition"));
	}
}
