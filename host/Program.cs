using System;
using System.Globalization;
using Calnoro.Net;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Starts the game the way the engine would: loads the "FallProtection" scene, ticks the player loop
/// and turns lines on standard input into pointer and keyboard input. The end of input ends it.
/// </summary>
public static class Program
{
	public static void Main(string[] args)
	{
		WebComms.signedIn = Array.IndexOf(args, "--signed-in") >= 0;
		FallProtectionScene.Register();
		SceneManager.LoadScene("FallProtection");
		Engine.Run(1f);
		string line, clickable = "";
		for (ShowClickable(ref clickable); (line = Console.ReadLine()) != null; ShowClickable(ref clickable))
		{
			string[] words = line.Trim().Split(' ', 2);
			// As in the engine, an exception is printed and the game goes on.
			try { Do(words[0], words.Length > 1 ? words[1].Trim() : ""); }
			catch (Exception e) { Debug.LogError(e); }
		}
	}

	static void Do(string command, string rest)
	{
		switch (command)
		{
			case "click":
				if (!UICamera.Click(rest)) Console.WriteLine("nothing to click named " + rest);
				Engine.Tick();
				break;
			case "drag":
				if (!UICamera.DragOver(rest)) Console.WriteLine("nothing to drag over named " + rest);
				Engine.Tick();
				break;
			case "swipe":
				Input.AddTouch(new Touch { deltaPosition = new Vector2(0f, float.Parse(rest, CultureInfo.InvariantCulture)) });
				Engine.Tick();
				break;
			case "press":
				foreach (string key in rest.Split(' ', StringSplitOptions.RemoveEmptyEntries)) Input.Press((KeyCode)Enum.Parse(typeof(KeyCode), key));
				Engine.Tick();
				break;
			case "wait":
				Engine.Run(float.Parse(rest, CultureInfo.InvariantCulture));
				break;
			case "":
				break;
			default:
				Console.WriteLine("commands: click NAME, drag NAME, swipe DY, press KEY..., wait SECONDS");
				break;
		}
	}

	/// <summary>Prints the names a click can reach whenever they change, as a player would see them.</summary>
	static void ShowClickable(ref string shown)
	{
		string now = string.Join(", ", UICamera.Clickable());
		if (now != shown) Console.WriteLine("[clickable] " + now);
		shown = now;
	}
}
