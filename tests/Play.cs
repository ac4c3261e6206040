using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Sets the engine stand-in back before each test: no objects, fresh preferences, a fixed seed.
/// </summary>
static class Play
{
	public static void Reset()
	{
		Engine.Reset();
		PlayerPrefs.path = Path.Combine(Path.GetTempPath(), "fallprotection-test-prefs.txt");
		PlayerPrefs.DeleteAll();
		Random.InitState(7);
	}
}
