using System.IO;
using Calnoro.Net;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Sets the engine stand-in back before each test (no objects, fresh preferences, a fixed seed) and
/// plays the host's "FallProtection" scene the way a player would.
/// </summary>
static class Play
{
	public static void Reset()
	{
		Engine.Reset();
		PlayerPrefs.path = Path.Combine(Path.GetTempPath(), "fallprotection-test-prefs.txt");
		PlayerPrefs.DeleteAll();
		Random.InitState(7);
		WebComms.signedIn = false;
	}

	/// <summary>Loads the host's scene and runs its first frame; the given bridge comes up first.</summary>
	public static FallProtectionController Scene(string bridge = null)
	{
		FallProtectionScene.Register();
		SceneManager.LoadScene("FallProtection");
		Engine.Tick();
		if (bridge != null) NextBridge(bridge);
		return Find<FallProtectionController>("FallProtectionController");
	}

	/// <summary>Puts the bridge at the front of the pool, so the next round spawns it.</summary>
	public static void NextBridge(string bridge)
	{
		SelectAnchorPointController pick = Find<SelectAnchorPointController>("SelectAnchorPoint");
		GameObject prefab = pick.anchorPointPrefabs.Find(p => p.name == bridge) ?? pick.usedPrefabs.Find(p => p.name == bridge);
		pick.anchorPointPrefabs.Remove(prefab);
		pick.usedPrefabs.Remove(prefab);
		pick.anchorPointPrefabs.Insert(0, prefab);
	}

	public static T Find<T>(string name) where T : Component
	{
		return GameObject.Find(name).GetComponent<T>();
	}

	public static void Click(string name)
	{
		Assert.True(UICamera.Click(name), "nothing to click named " + name);
		Engine.Tick();
	}

	public static void Wait(float seconds)
	{
		Engine.Run(seconds);
	}

	/// <summary>What the action prints, as the player would see it.</summary>
	public static string Printed(System.Action action)
	{
		TextWriter console = System.Console.Out;
		StringWriter printed = new StringWriter();
		System.Console.SetOut(printed);
		try { action(); }
		finally { System.Console.SetOut(console); }
		return printed.ToString();
	}

	/// <summary>Finds an issue and swaps the device until one comes clean (or, not finding any, passes it at once), then Safe.</summary>
	public static void Inspect(string step, bool findIssues)
	{
		Wait(2f);
		HarnessInspectController inspect = Find<HarnessInspectController>("Inspect" + step);
		while (findIssues && inspect.activeIssues.Count > 0)
		{
			Click(inspect.activeIssues[0].name);
			Click(step + "Discard");
			Wait(4f);
		}
		Click(step + "Safe");
		Wait(2f);
	}

	/// <summary>From the first step to the connecting-device step: anchor, the lifeline inspection after a lifeline anchor, anchorage device.</summary>
	public static void PickAnchorAndDevice(string anchor, string anchorage, string miss = null)
	{
		Wait(2f);
		Click(anchor);
		Wait(0.5f);
		Click("AnchorPointOK");
		Wait(3f);
		if (Find<FallProtectionController>("FallProtectionController").currentStepObj.stepName == "InspectLifeline") Inspect("Lifeline", miss != "Lifeline");
		Click(anchorage);
		Wait(0.5f);
		Click("AnchorageOK");
		Wait(3f);
	}

	/// <summary>
	/// One round from the first step to the worker at rest: anchor, anchorage device, the first of the
	/// "A|B" connectors on offer, the inspections (issues found, except in the step named by miss).
	/// </summary>
	public static void Round(string anchor, string anchorage, string connector, string miss = null)
	{
		PickAnchorAndDevice(anchor, anchorage, miss);
		Assert.False(UICamera.Click("DropOK"));
		Click(System.Array.Find(connector.Split('|'), c => GameObject.Find(c) != null));
		Wait(0.5f);
		Click("ConnectionOK");
		Wait(3f);
		Inspect("Harness", miss != "Harness");
		Inspect("Device", miss != "Device");
		Wait(1f);
		Assert.True(UICamera.DragOver("Worker"));
		Wait(3f);
	}
}
