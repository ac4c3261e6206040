/*
 * Checks the services around the game: sharing, score tracking, saved preferences, the splash,
 * music playlists, localization and hints. Most tests begin with Play.Reset. The localizer test
 * instead clears the localizer's private instance by reflection. Play.Printed captures console
 * output, so messages to the share service, the LMS and the splash can be compared as text. The
 * private music types and fields are built and filled by reflection, the way the inspector would
 * fill them.
 */
using System.Collections;
using System.Reflection;
using Crucible.Tracking;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class ServiceTests
{
	[Fact]
	public void ShareSendsThePassTextWithScoreOrTheFailText()
	{
		Play.Reset();
		Play.Scene();
		Play.Find<EndScreen>("EndScreen").Show();
		// The end screen is shown and given a frame so its Share button exists before the clicks.
		Engine.Tick();
		GameStateData.success = true;
		GameStateData.totalScore = 600;
		// With success set, the text carries the total score, 600 here. Without success, the
		// failure text has no score.
		Assert.Contains("[share] I passed fall protection training!: I scored 600 points keeping a bridge worker safe.", Play.Printed(() => Play.Click("Share")));
		GameStateData.success = false;
		Assert.Contains("[share] Fall protection training: My worker fell. Time to review my gear and try again.", Play.Printed(() => Play.Click("Share")));
	}

	[Fact]
	public void TrackerReportsTheBestScoreAsComplete()
	{
		Play.Reset();
		SCORM12Tracker tracker = new GameObject("Tracker").AddComponent<TrackerSetup>().GetComponent<SCORM12Tracker>();
		Engine.Tick();
		Assert.Same(tracker, TrackerControl.tracker);

		// The first score is reported as completed. The lower 300 leaves the tracker at 500, so
		// the best score is kept.
		Assert.Contains("[LMS] score 500, completed", Play.Printed(() => TrackerControl.RegisterScore(500)));
		TrackerControl.RegisterScore(300);
		Assert.Equal(500f, tracker.Score);
		Assert.Contains("[LMS] closed", Play.Printed(TrackerControl.EndTracker));
	}

	[Fact]
	public void MuteIsSavedAndAppliedAtTheNextStart()
	{
		Play.Reset();
		Play.Scene();
		Play.Click("Mute");
		Assert.Equal(0f, AudioListener.volume);
		// "Muted" reads 0 after muting and 1 after unmuting. The default of 1 in GetInt makes this
		// check fail if nothing was saved.
		Assert.Equal(0, PlayerPrefs.GetInt("Muted", 1));
		Assert.True(Play.Find<UIButton>("Unmute").isEnabled);

		AudioListener.volume = 1f;
		DataSaver.muted = false;
		// Volume and the flag are reset before reloading, which shows that the saved preference
		// alone mutes the next start and disables Mute.
		SceneManager.LoadScene("FallProtection");
		Engine.Tick();
		Assert.Equal(0f, AudioListener.volume);
		Assert.True(DataSaver.muted);
		Assert.False(Play.Find<UIButton>("Mute").isEnabled);
		Play.Click("Unmute");
		Assert.Equal(1, PlayerPrefs.GetInt("Muted"));
	}

	[Fact]
	public void MainMenuPlaysIntroOnceThenSkipsIt()
	{
		Play.Reset();
		// A saved "Muted" of 1 means sound on, so one frame later the menu clears the muted flag
		// set below.
		PlayerPrefs.SetInt("Muted", 1);
		SceneManager.Register("Main", () => new GameObject("Intro"));
		MainMenu menu = new GameObject("MainMenu").AddComponent<MainMenu>();
		menu.skipIntroChickenBoxAnim = menu.gameObject.AddComponent<TweenAlpha>();
		DataSaver.muted = true;
		DataSaver.skipIntro = true;
		Engine.Tick();
		Assert.False(DataSaver.muted);

		// StartGame clears skipIntro, and about a second later the registered "Main" scene's Intro
		// object exists.
		menu.StartGame();
		Assert.False(DataSaver.skipIntro);
		Play.Wait(1.1f);
		Assert.NotNull(GameObject.Find("Intro"));

		// Once "SeenIntro" is saved, a new menu's StartGame plays the skip-intro tween instead.
		PlayerPrefs.SetInt("SeenIntro", 1);
		menu = new GameObject("MainMenu").AddComponent<MainMenu>();
		menu.skipIntroChickenBoxAnim = menu.gameObject.AddComponent<TweenAlpha>();
		menu.StartGame();
		Assert.True(menu.skipIntroChickenBoxAnim.enabled);
	}

	[Fact]
	public void SplashFadesOnlyAtTheFirstLoad()
	{
		Play.Reset();
		StopSplash.showedSplash = false;
		// With showedSplash cleared, the first load prints "Splash" and its fade starts opaque,
		// reaching 0 by 2.5 s. A reload prints nothing and finds the same fade component.
		Assert.Contains("Splash", Play.Printed(() => Play.Scene()));
		TweenAlpha fade = Play.Find<TweenAlpha>("Splash");
		Assert.Equal(1f, fade.value);
		Play.Wait(2.5f);
		Assert.Equal(0f, fade.value);

		SceneManager.LoadScene("FallProtection");
		Assert.DoesNotContain("Splash", Play.Printed(Engine.Tick));
		Assert.Same(fade, Play.Find<TweenAlpha>("Splash"));
	}

	[Fact]
	public void LeftAltWithCWipesSavedPreferences()
	{
		Play.Reset();
		PlayerPrefs.SetInt("EarnedBasicBadge", 1);
		Play.Scene();
		// C alone keeps preferences. Left Alt and C together in one frame delete them.
		Input.Press(KeyCode.C);
		Engine.Tick();
		Assert.True(PlayerPrefs.HasKey("EarnedBasicBadge"));
		Input.Press(KeyCode.LeftAlt);
		Input.Press(KeyCode.C);
		Engine.Tick();
		Assert.False(PlayerPrefs.HasKey("EarnedBasicBadge"));
	}

	static AudioSource Music { get { return Play.Find<AudioSource>("MusicCoordinator"); } }

	[Fact]
	public void MusicPlaysThePlaylistInTurnPausesMutesAndFades()
	{
		Play.Reset();
		Play.Scene();
		Assert.Equal("Bridge Work Theme", Music.clip.name);
		Assert.True(MusicCoordinator.IsPlaying);
		Play.Wait(90.1f);
		Assert.Equal("Steel and Sky", Music.clip.name);

		MusicCoordinator.Pause();
		Assert.False(Music.isPlaying);
		// While paused or stopped, passing time does not start a song.
		Play.Wait(90.1f);
		Assert.False(Music.isPlaying);
		MusicCoordinator.Play();
		Assert.True(Music.isPlaying);
		MusicCoordinator.Mute();
		Assert.True(MusicCoordinator.IsMuted());
		// FadeOut(0f) takes about a second: partway at 0.5 s, silent by 1.1 s.
		MusicCoordinator.FadeOut(0f);
		Play.Wait(0.5f);
		Assert.InRange(Music.volume, 0.1f, 0.9f);
		Play.Wait(0.6f);
		Assert.Equal(0f, Music.volume);
		MusicCoordinator.Stop();
		Play.Wait(90.1f);
		Assert.False(Music.isPlaying);
	}

	/// <summary>A playlist as the inspector fills it; songs are ten seconds long.</summary>
	static object Playlist(string key, bool exclusive, params string[] songs)
	{
		const BindingFlags fields = BindingFlags.Instance | BindingFlags.NonPublic;
		System.Type type = typeof(MusicCoordinator).GetNestedType("Playlist", BindingFlags.NonPublic);
		System.Type songType = typeof(MusicCoordinator).GetNestedType("Song", BindingFlags.NonPublic);
		// Both nested types are private, so they are created through their non-public
		// constructors. The playlist's own songs list is filled in place.
		object playlist = System.Activator.CreateInstance(type, true);
		type.GetField("key", fields).SetValue(playlist, key);
		type.GetField("keyExclusive", fields).SetValue(playlist, exclusive);
		foreach (string name in songs)
		{
			object song = System.Activator.CreateInstance(songType, true);
			songType.GetField("clip", fields).SetValue(song, new AudioClip { name = name, length = 10f });
			((IList)type.GetField("songs", fields).GetValue(playlist)).Add(song);
		}
		return playlist;
	}

	[Fact]
	public void KeyExclusivePlaylistPlaysOnlyByKeyAndAnEndedOneHandsOver()
	{
		Play.Reset();
		MusicCoordinator coordinator = new GameObject("MusicCoordinator").AddComponent<MusicCoordinator>();
		IList playlists = (IList)typeof(MusicCoordinator).GetField("playlists", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(coordinator);
		playlists.Add(Playlist("menu", true, "Menu Theme"));
		object level = Playlist("level", false, "One", "Two");
		object one = ((IList)level.GetType().GetField("songs", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(level))[0];
		one.GetType().GetField("fadeOut", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(one, true);
		playlists.Add(level);
		// Exclusive playlists play only when asked for by key, so the first frame starts the
		// "level" list with "One".
		playlists.Add(Playlist("empty", true));
		Engine.Tick();
		Assert.Equal("One", Music.clip.name);

		MusicCoordinator.SetupSpecificPlaylist("menu", true);
		// Unknown and empty keys leave the menu theme playing.
		MusicCoordinator.SetupSpecificPlaylist("unknown", true);
		MusicCoordinator.SetupSpecificPlaylist("empty", true);
		Assert.Equal("Menu Theme", Music.clip.name);
		Assert.True(MusicCoordinator.IsPlayingSpecificPlaylist);

		MusicCoordinator.SetupRandomPlaylist(true);
		// When the 10 s menu theme ends, play hands over to the level list: first "Two" at full
		// volume, then "One". No specific playlist is reported afterwards.
		Play.Wait(10.1f);
		Assert.Equal("Two", Music.clip.name);
		Assert.Equal(1f, Music.volume);
		Play.Wait(10.1f);
		Assert.Equal("One", Music.clip.name);
		Assert.False(MusicCoordinator.IsPlayingSpecificPlaylist);
	}

	[Fact]
	public void LocalizerFillsTokensForTheLanguageAndSpec()
	{
		FieldInfo instance = typeof(Localizer).GetField("instance", BindingFlags.Static | BindingFlags.NonPublic);
		// Clearing the private instance makes the next access load strings again. The second clear
		// checks RegisterString on a fresh instance.
		instance.SetValue(null, null);
		Assert.Equal("worker", Localizer.Strings["name"]);
		instance.SetValue(null, null);
		Localizer.RegisterString("en", "crew", "crew");
		Assert.True(Localizer.HasString("crew"));

		Localizer.Specialize("units", "metric");
		Localizer.SelectLanguage("en");
		// The metric spec gives "5.5 m", and Translate expands tokens nested inside strings. A key
		// with no string comes back as its token.
		Assert.Equal("5.5 m", Localizer.Strings["height"]);
		Assert.Equal("Tie off, worker! You are 5.5 m up.", Localizer.Translate("${greeting}"));
		Assert.Equal("Expert mode", GameMode.Expert.ToLocalizedString());
		Assert.Equal("${Enum/Feedback/Goodness/Good}", Feedback.Goodness.Good.ToLocalizedString());
		// English reports no metric use even with the metric spec, while French does. German falls
		// back to the English "name".
		Assert.False(Localizer.UseMetric);

		Localizer.SelectLanguage("fr");
		Assert.Equal("ouvrier", Localizer.Translate("${name}"));
		Assert.Equal("Attachez-vous, ouvrier !", Localizer.Translate("${greeting}"));
		Assert.True(Localizer.UseMetric);
		Localizer.SelectLanguage("de");
		Assert.Equal("worker", Localizer.Translate("${name}"));

		Localizer.Specialize("units", "imperial");
		Assert.Equal("18 ft", Localizer.Strings["height"]);
	}

	static HintManager Hints(out HintObject hint)
	{
		Play.Reset();
		HintManager hints = new GameObject("Hints").AddComponent<HintManager>();
		// A 3 s delay and a tween on the manager's object give both hint tests a hint they can
		// time.
		hint = new HintObject { hintName = "push", showDelay = 3f, hintTween = hints.gameObject.AddComponent<TweenAlpha>() };
		hints.hintObjects.Add(hint);
		return hints;
	}

	[Fact]
	public void HintShowsAfterItsDelayHidesAndComesBackWhenReset()
	{
		HintManager hints = Hints(out HintObject hint);
		hints.ShowHint("push");
		// At 2.9 s the hint has not shown. By 3.1 s it is active.
		Play.Wait(2.9f);
		Assert.False(hints.CheckHintShown("push"));
		Play.Wait(0.2f);
		Assert.True(hints.CheckHintActive("push"));

		hints.HideHint("push");
		Assert.False(hints.CheckHintActive("push"));
		// Each hide grows the delay: 3 s becomes 6 s after one hide and reaches its cap of 10 s
		// after two.
		Assert.Equal(6f, hint.showDelay);
		hints.ResetHint("push");
		// ResetHint followed by RestartResetHints shows the hint again at once.
		hints.RestartResetHints();
		Assert.True(hints.CheckHintActive("push"));
	}

	[Fact]
	public void HintDelayGrowsToItsCapAndUnknownHintsAreIgnored()
	{
		HintManager hints = Hints(out HintObject hint);
		hints.HideHint("push");
		hints.HideHint("push");
		Assert.Equal(10f, hint.showDelay);

		hints.ShowHint("unknown");
		Assert.False(hints.CheckHintShown("unknown"));
		// With showHints off, the hint stays hidden even past its longest delay.
		hints.showHints = false;
		hints.ShowHint("push");
		Play.Wait(11f);
		Assert.False(hints.CheckHintShown("push"));
	}
}
