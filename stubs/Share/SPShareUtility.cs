// Stand-in for the phone's share sheet: prints what would be shared.
using UnityEngine;

public static class SPShareUtility
{
	public static void ShareMedia(string caption, string text) { Debug.Log("[share] " + caption + ": " + text); }
}
