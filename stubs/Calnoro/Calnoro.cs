// Stand-in for the arcade platform and its sign-in service (Calnoro). Nobody is signed in unless the
// host was started with --signed-in or a test sets it; the platform's UI prints what it would show.
using UnityEngine;

namespace Calnoro.Net
{
	public static class WebComms
	{
		public static bool signedIn;
		public static bool LoggedIn() { return signedIn; }
	}
}

namespace Calnoro
{
	public static class HHBEDataSchema
	{
		public static bool gameInMainMenu;
	}

	public class SkillArcadeUIManager : MonoBehaviour
	{
		public bool gameShouldUpdateUnlockStates;

		public void HideMainButton() { Debug.Log("[platform] main button hidden"); }
		public void ShowBadge(string title, string description, Texture2D sprite) { Debug.Log("[platform] badge: " + title + " - " + description); }
		public void NagUserToSignUp() { Debug.Log("[platform] sign up to keep your badges"); }
	}
}
