/*
 * Checks the UI and scene helper components one behaviour at a time against simulated time. Each
 * test starts from Play.Reset, so objects, preferences and the random seed are fresh. Time then
 * moves forward with Play.Wait, or one frame at a time with Engine.Tick, and the test asserts on
 * the resulting state. Inactive lets a test fill a component's fields before its object is
 * activated, and reflection sets private fields that have no public setter.
 */
using System.Collections.Generic;
using JaldeRel.NGUI;
using UnityEngine;
using Xunit;

public class HelperTests
{
	/// <summary>A component whose fields are set before its Awake, as the engine loads a scene.</summary>
	static T Inactive<T>(string name, out GameObject go) where T : Component
	{
		go = new GameObject(name);
		go.SetActive(false);
		return go.AddComponent<T>();
	}

	[Fact]
	public void TweensFillAndMoveToTheirTargets()
	{
		Play.Reset();
		GameObject bar = new GameObject("Bar");
		bar.AddComponent<UISprite>();
		TweenSpriteFill.Begin(bar, 1f, 0f, 1f);
		Play.Wait(0.5f);
		// Halfway through the one-second tween, the fill is expected at 0.5, compared to one
		// decimal place. The next call is expected to set 0.25 at once, with no wait.
		Assert.Equal(0.5f, bar.GetComponent<UISprite>().fillAmount, 1);
		TweenSpriteFill.Begin(bar, 0f, 1f, 0.25f);
		Assert.Equal(0.25f, bar.GetComponent<UISprite>().fillAmount);

		Transform target = new GameObject("Target").transform;
		target.position = new Vector3(10f, 0f, 0f);
		target.localScale = new Vector3(2f, 2f, 2f);
		GameObject card = new GameObject("Card");
		// parentWhenFinished makes the card expect to end as a child of the target.
		TweenToTransform.Begin(card, 1f, target).parentWhenFinished = true;
		GameObject pin = new GameObject("Pin");
		TweenToTransformPosition.Begin(pin, 1f, target);
		Play.Wait(0.5f);
		// At 0.5 s of a 1 s tween from the origin to x = 10, the card is halfway, at x = 5.
		Assert.Equal(new Vector3(5f, 0f, 0f), card.transform.position);
		Play.Wait(0.6f);
		Assert.Equal(target.position, card.transform.position);
		Assert.Equal(target.localScale, card.transform.localScale);
		Assert.Same(target, card.transform.parent);
		Assert.Equal(target.position, pin.transform.position);
		// The position-only tween leaves the pin's scale at one, while the full tween copies the
		// target's scale.
		Assert.Equal(Vector3.one, pin.transform.localScale);
		card.GetComponent<TweenToTransform>().PlayReverse();
		pin.GetComponent<TweenToTransformPosition>().PlayReverse();
		// Reversing both tweens and waiting past their one-second length brings both back to the
		// origin. No object named "from" is expected afterwards.
		Play.Wait(1.1f);
		Assert.Equal(Vector3.zero, card.transform.position);
		Assert.Equal(Vector3.zero, pin.transform.position);
		Assert.Null(GameObject.Find("from"));
	}

	[Fact]
	public void SequencesGroupsAndPanelAnimationsPlayInOrder()
	{
		Play.Reset();
		TweenAlpha first = new GameObject("First").AddComponent<TweenAlpha>();
		TweenAlpha second = new GameObject("Second").AddComponent<TweenAlpha>();
		TweenSequence sequence = Inactive<TweenSequence>("Sequence", out GameObject go);
		sequence.tweens = new UITweener[] { first, second };
		sequence.loop = true;
		go.SetActive(true);
		Assert.True(first.enabled);
		// After 1.1 s the sequence has moved on to the second tween. Because loop is set, one
		// second later it is back on the first.
		Play.Wait(1.1f);
		Assert.True(second.enabled);
		Play.Wait(1f);
		Assert.True(first.enabled);

		TweenGroupMono group = new GameObject("Group").AddComponent<TweenGroupMono>();
		group.group = new TweenGroup { tweens = new UITweener[] { second } };
		// Setting the factor to 1 first shows that Play on the group restarts its tweens from 0.
		second.tweenFactor = 1f;
		group.Play();
		Assert.Equal(0f, second.tweenFactor);

		UIGroupAnimation panel = new GameObject("Panel").AddComponent<UIGroupAnimation>();
		TweenAlpha fadeIn = panel.gameObject.AddComponent<TweenAlpha>();
		panel.initialShowEvents = new List<EventDelegate> { new EventDelegate(fadeIn, "PlayForward") };
		panel.delayedShowEvents = new List<EventDelegate> { new EventDelegate(new GameObject("Popup").AddComponent<KillMe>(), "Kill") };
		panel.initialHideEvents = new List<EventDelegate> { new EventDelegate(fadeIn, "PlayReverse") };
		// Initial show events run at once on Toggle. Delayed ones wait for showEventsDelay, 1 s
		// here, so the popup still exists right after the first Toggle.
		panel.showEventsDelay = 1f;
		panel.Toggle();
		Assert.True(fadeIn.enabled);
		Assert.NotNull(GameObject.Find("Popup"));
		// A Toggle during the show delay does not cut the show short: after the wait the popup is
		// killed and the fade is at factor 1.
		panel.Toggle();
		Play.Wait(1.1f);
		Assert.Null(GameObject.Find("Popup"));
		Assert.Equal(1f, fadeIn.tweenFactor);
		panel.Toggle();
		Play.Wait(1.1f);
		Assert.Equal(0f, fadeIn.tweenFactor);
		panel.Toggle();
		// After the panel is deactivated and reactivated mid-toggle, the next two toggles are
		// still expected to end faded out.
		panel.gameObject.SetActive(false);
		panel.gameObject.SetActive(true);
		panel.Toggle();
		Play.Wait(1.1f);
		panel.Toggle();
		Play.Wait(1.1f);
		Assert.Equal(0f, fadeIn.tweenFactor);
	}

	[Fact]
	public void TexturesSpritesFaderAndButtonDelayChangeOnTime()
	{
		Play.Reset();
		FallProtectionController game = Play.Scene();
		SwapTexture swap = game.bgSwapTexture;
		UITexture background = swap.GetComponent<UITexture>();
		Texture site = new Texture2D { name = "site" };
		swap.SwapTexures(site);
		Play.Wait(0.6f);
		// The first swap fades the new texture in on the secondary texture and the background out.
		// The second swap leaves the texture on the background at full alpha.
		Assert.Same(site, swap.secondaryTexture.mainTexture);
		Assert.Equal(1f, swap.secondaryTexture.alpha);
		Assert.Equal(0f, background.alpha);
		swap.SwapTexures(site);
		Play.Wait(0.6f);
		Assert.Same(site, background.mainTexture);
		Assert.Equal(1f, background.alpha);

		game.fader.FadeToBlack(0.5f);
		Play.Wait(0.6f);
		Assert.Equal(1f, game.fader.tweenAlpha.value);

		SpriteAnimator walk = Inactive<SpriteAnimator>("Walk", out GameObject walker);
		walker.AddComponent<UISprite>();
		walk.spriteNames = new[] { "step1", "step2", "step3" };
		walk.fps = 10f;
		walk.isPlaying = true;
		walker.SetActive(true);
		// At 10 fps, 0.25 s spans frames at 0, 0.1 and 0.2 s, so "step3" shows. After Stop it
		// stays.
		Play.Wait(0.25f);
		Assert.Equal("step3", walker.GetComponent<UISprite>().spriteName);
		walk.Stop();
		Play.Wait(0.2f);
		Assert.Equal("step3", walker.GetComponent<UISprite>().spriteName);

		Play.Find<UIButton>("Pause").gameObject.AddComponent<ButtonEnabledDelay>();
		// One frame lets the added delay component start before the clicks.
		Engine.Tick();
		Play.Click("Pause");
		Play.Click("Resume");
		Assert.False(Play.Find<UIButton>("Pause").isEnabled);
		Play.Wait(0.6f);
		Assert.True(Play.Find<UIButton>("Pause").isEnabled);
	}

	[Fact]
	public void SceneHelpersFollowTheCameraFireAfterLoadAndReportHits()
	{
		Play.Reset();
		Play.Scene();
		Transform sign = new GameObject("Sign").AddComponent<RotateWithCamera>().transform;
		OnStreamingLevelLoaded loaded = Inactive<OnStreamingLevelLoaded>("Loader", out GameObject loader);
		GameObject banner = new GameObject("Banner");
		banner.AddComponent<KillMe>();
		// The loader's private level list names the loaded scene, so its events are expected to
		// fire and kill the banner.
		typeof(OnStreamingLevelLoaded).GetField("levels", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(loaded, new List<string> { "FallProtection" });
		typeof(OnStreamingLevelLoaded).GetField("events", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).SetValue(loaded, new List<EventDelegate> { new EventDelegate(banner.GetComponent<KillMe>(), "Kill") });
		loader.SetActive(true);
		Play.Find<Transform>("3D Camera").rotation = Quaternion.Euler(0f, 90f, 0f);
		Engine.Tick();
		Engine.Tick();
		Assert.Equal(Quaternion.Euler(0f, 90f, 0f), sign.rotation);
		Assert.Null(GameObject.Find("Banner"));

		InjuryController.Reset();
		GameObject feet = new GameObject("Feet");
		feet.transform.SetParent(Play.Find<Transform>("Worker"), false);
		SendCollisionMessage hit = feet.AddComponent<SendCollisionMessage>();
		// 1 << 8 is 256, a mask for layer 8 alone. The ground on layer 0 is ignored until it moves
		// to layer 8.
		hit.collisionLayerToCheck = 1 << 8;
		hit.messageToBroadcast = "SetFeetHit";
		hit.triggerOnce = true;
		BoxCollider ground = new GameObject("Ground").AddComponent<BoxCollider>();
		feet.SendMessage("OnCollisionEnter", new Collision(ground, Vector3.zero));
		Assert.False(InjuryController.feetHit);
		ground.gameObject.layer = 8;
		feet.SendMessage("OnCollisionEnter", new Collision(ground, Vector3.zero));
		Assert.True(InjuryController.feetHit);
		Assert.True(hit.triggered);
	}

	[Fact]
	public void RopeBuildsAJointChainToItsTargetAndItsColliderTracksTheCube()
	{
		Play.Reset();
		RopeScript rope = Inactive<RopeScript>("Rope", out GameObject go);
		rope.target = new GameObject("Hook").transform;
		rope.target.gameObject.AddComponent<Rigidbody>();
		rope.target.position = new Vector3(4f, -2f, 0f);
		rope.length = 4f;
		rope.resolution = 1f;
		go.SetActive(true);
		Engine.Tick();

		Joint[] joints = go.GetComponentsInChildren<CharacterJoint>();
		// With length 4 and resolution 1, three chained joints are expected. The first joint
		// attaches to the rope's own body, and the target gets a joint on the last one.
		Assert.Equal(3, joints.Length);
		Assert.Same(go.GetComponent<Rigidbody>(), joints[0].connectedBody);
		Assert.Same(joints[2].GetComponent<Rigidbody>(), rope.target.GetComponent<CharacterJoint>().connectedBody);
		LineRenderer line = go.GetComponent<LineRenderer>();
		Assert.Equal(rope.target.position, line.positions[3]);
		Assert.True(line.enabled);

		RopeCollider rub = new GameObject("RopeCollider").AddComponent<RopeCollider>();
		BoxCollider cube = new GameObject("Cube (1)").AddComponent<BoxCollider>();
		// A hit from "Cube (1)" sets isColliding and records the contact point. The exit clears
		// isColliding.
		rub.SendMessage("OnCollisionEnter", new Collision(cube, new Vector3(1f, 2f, 3f)));
		Assert.True(rub.isColliding);
		Assert.Equal(new Vector3(1f, 2f, 3f), rub.collisionPoint);
		rub.SendMessage("OnCollisionExit", new Collision(cube, Vector3.zero));
		Assert.False(rub.isColliding);
	}
}
