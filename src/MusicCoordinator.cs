using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Linq;

[RequireComponent (typeof (AudioSource))]
public class MusicCoordinator : MonoBehaviour
{
	public enum MC_StartType{
		NONE,
		RANDOM,
		SPECIFIC
	}

	#region Private Variables

	//This singleton instance
	private static MusicCoordinator instance 			= null;

	//The combined audio source
	private AudioSource source							= null;
	//The current playlist & song we're playing
	private int plIndex									= 0;

	//coroutine variables
	private IEnumerator songSwitcher					= null;
	private IEnumerator volumeFader						= null;
		
	//state variables
	private bool isPlaying								= false;
	private bool isPaused								= false;
	private bool playingSpecificPlaylist				= false; //true if we're playing a playlist from SetupSpecificPlaylist
	
	#endregion
	
	#region Editable Variables
	[SerializeField]
	private List<Playlist> playlists 					= new List<Playlist>(); //Playlist holder

	//music player variables
	[SerializeField]
	private bool playOnStart							= true;
	[SerializeField]
	private MC_StartType startupType 					= MC_StartType.RANDOM;
	[SerializeField]
	private string specificStartupKey					= string.Empty;
	[SerializeField]
	private float masterVolume 							= 1;
	[SerializeField]
	private float defaultFadeInDuration 				= 1;
	[SerializeField]
	private float defaultFadeOutDuration 				= 1;
	#endregion

	#region Instancing
	private static bool CheckInstance()
	{
		// A missing instance is created from the Resources prefab, whose Awake then registers it.
		// Returns false when it had to be created.
		if(instance == null)
		{
			instance = ((GameObject)Instantiate(Resources.Load("Prefabs/MusicCoordinator"))).GetComponent<MusicCoordinator>();
			return false;
		}

		return true;
	}
	#endregion

	#region Unity Functions
	void Awake()
	{
		// A second coordinator destroys itself, so only the first survives scene loads.
		if(instance != null && instance != this)
		{
			Destroy(this.gameObject);
		}else
		{
			instance = this;
			DontDestroyOnLoad(this.gameObject);
			source = this.gameObject.GetComponent<AudioSource>();
		}
	}
	
	// Use this for initialization
	void Start () 
	{
		switch (startupType) 
		{
			case MC_StartType.RANDOM:
				SetupRandomPlaylist(playOnStart);
				break;
			
			case MC_StartType.SPECIFIC:
				SetupSpecificPlaylist(specificStartupKey, playOnStart);
				break;

			default:
				break;
		}
	}
	#endregion
	
	#region Player Controls
	public static void Play()
	{
		CheckInstance();
		
		instance.source.Play();
		
		instance.isPlaying = true;
		instance.isPaused = false;
	}
	
	public static void Pause()
	{
		CheckInstance();
		
		instance.source.Pause();
		
		instance.isPaused = true;
	}
	
	public static void Stop()
	{
		CheckInstance();
		
		instance.source.Stop();
		
		instance.isPlaying = false;
	}
	#endregion
	
	#region Playlist Setup
	public static void SetupRandomPlaylist()
	{
		SetupRandomPlaylist(false);
	}
	
	public static void SetupRandomPlaylist(bool play)
	{
		//set to a random, non-custom playlist
		CheckInstance();
		
		if(instance.playlists == null || instance.playlists.Count == 0)
			return;

		// Playlists marked key exclusive are never chosen at random. If every playlist is
		// exclusive, nothing changes.
		List<Playlist> list = instance.playlists.Where(pl => pl.isKeyExclisive == false).ToList();
			
		if(list.Count == 0)
			return;
		
		int index = UnityEngine.Random.Range(0, list.Count);
			
		// list is a filtered copy, so the index has to be mapped back to its position in
		// playlists.
		instance.plIndex = instance.playlists.IndexOf(list[index]);
		setup(instance.playlists[instance.plIndex].CurrentSong(), play);
		
		instance.playingSpecificPlaylist = false;
	}
	
	public static void SetupSpecificPlaylist(string key)
	{
		SetupSpecificPlaylist(key, false);
	}
		
	public static void SetupSpecificPlaylist(string key, bool play)
	{
		//Set up a playlist based on a key
		CheckInstance();
		
		if(instance.playlists == null || instance.playlists.Count == 0)
			return;
			
		// An unknown key leaves the current playlist and song unchanged.
		int index = instance.playlists.FindIndex(pl => pl.Key == key);
		
		if(index == -1)
			return;
		
		instance.plIndex = index;
		setup(instance.playlists[instance.plIndex].CurrentSong(), play);
		
		instance.playingSpecificPlaylist = true;
	}
	#endregion
		
	#region Player Type Functions
	public static bool IsPlaying
	{
		get{
			CheckInstance();
			
			return instance.isPlaying;
		}
	}
	
	public static bool IsPlayingSpecificPlaylist
	{
		get{
			CheckInstance();
			
			return instance.playingSpecificPlaylist;
		}
	}
	
	//Gets the next song to play based on the current playlist and adjusts accordingly
	private static void getNext()
	{
		CheckInstance();
		
		// plIndex is assumed to still point at a valid playlist.
		var pl = instance.playlists[instance.plIndex];
		
		// A playlist that cannot play more hands over to a random non-exclusive playlist, which
		// may be the same one again.
		if (pl.canPlayMore) {
			setup(pl.NextSong(), true);
		} else {
			SetupRandomPlaylist(true);
		}
	}
	
	/** Setup
	 * 
	 * Sets up the audio source to play the song and handles starting the appropriate coroutines to adjust the song
	 */
	private static void setup(Song s, bool play)
	{
		CheckInstance();
		
		// s is null when a playlist has no songs; then nothing is set up.
		if(s == null)
			return;
		instance.source.clip = s.Clip;
		
		//stop the running fade, so its last step does not land on this song's volume
		if(instance.volumeFader != null)
			instance.StopCoroutine(instance.volumeFader);
		
		if(s.FadeIn)
			FadeVolume(s.FadeInFrom, s.Volume, s.FadeInDuration);
		else
			instance.GetComponent<AudioSource>().volume = s.Volume * instance.masterVolume;
		
		//stop the last song switcher
		if(instance.songSwitcher != null)
			instance.StopCoroutine(instance.songSwitcher);
		
		//start the next song switcher
		instance.songSwitcher = songSwitch(s);
		instance.StartCoroutine(instance.songSwitcher);
		
		if(play)
			MusicCoordinator.Play();
	}
	#endregion
	
	#region Volume Functions
	public static void FadeIn(float to)
	{
		CheckInstance();
		
		// Dividing by masterVolume turns the current volume back into an unscaled value, since
		// fadeVolume scales it again. With masterVolume at 0 the volume is set to 0 instead of
		// dividing by zero, as in the other overloads.
		if (instance.masterVolume == 0) {
			instance.GetComponent<AudioSource>().volume = 0;
		} else {
			FadeVolume(instance.GetComponent<AudioSource>().volume / instance.masterVolume, to, instance.defaultFadeInDuration);
		}
	}
	
	public static void FadeIn(float from, float to)
	{
		CheckInstance();

		// if the master volume is off, don't fade (it won't change anything, so save on resources)
		if (instance.masterVolume == 0) {
			instance.GetComponent<AudioSource>().volume = 0;
		} else {
			FadeVolume(from, to, instance.defaultFadeInDuration);
		}
	}
	
	public static void FadeOut(float to)
	{
		CheckInstance();

		// if the master volume is off, don't fade (it won't change anything, so save on resources)
		if (instance.masterVolume == 0) {
			instance.GetComponent<AudioSource>().volume = 0;
		} else {
			FadeVolume(instance.GetComponent<AudioSource>().volume / instance.masterVolume, to, instance.defaultFadeOutDuration);
		}
	}
	
	public static void FadeOut(float from, float to)
	{
		CheckInstance();
		
		FadeVolume(from, to, instance.defaultFadeOutDuration);
	}
	
	// the volume fader
	public static void FadeVolume(float from, float to, float duration)
	{
		CheckInstance();
		
		// A new fade cancels any running fade, so only one changes the volume.
		if(instance.volumeFader != null) //cancel the current fade
			instance.StopCoroutine(instance.volumeFader);
			
		instance.volumeFader = fadeVolume(from, to, duration);
		instance.StartCoroutine(instance.volumeFader);
	}
	
	//The function the fader goes through
	private static IEnumerator fadeVolume(float from, float to, float duration)
	{
		//adjust to the master volume
		from = from * instance.masterVolume;
		to = to * instance.masterVolume;
		
		float timeElapsed = 0;
		while (timeElapsed < duration)
		{
			// RealTime is used rather than Time, so the fade may keep going while the game's
			// timescale is changed. For example, with duration 2 the volume reaches its halfway
			// point at about 1 second, following SmoothStep.
			timeElapsed += RealTime.deltaTime;
			instance.GetComponent<AudioSource>().volume = Mathf.SmoothStep (from, to, timeElapsed / duration);
			yield return null;
		}
		// Sets the end value exactly, because the last step can overshoot the duration.
		instance.GetComponent<AudioSource>().volume = to;
	}
	#endregion
	
	#region Mute
	
	public static void Mute()
	{
		CheckInstance();
		
		instance.GetComponent<AudioSource>().mute = true;
	}
	
	public static void Unmute()
	{
		CheckInstance();
		
		instance.GetComponent<AudioSource>().mute = false;
	}
	
	public static bool IsMuted()
	{
		CheckInstance();
		
		return instance.GetComponent<AudioSource>().mute;
	}
	
	#endregion
		
	#region Song Switching
	//The coroutine function for fading out our song & changing songs
	private static IEnumerator songSwitch(Song s)
	{
		// The same timer covers the fade-out wait and the end of the clip, so the fade starts at
		// length minus FadeOutDuration. For a 60 s clip with a 1 s fade, that is at 59 s.
		float timeElapsed = 0;
			
		//Fade out our song if we need it
		if (s.FadeOut) 
		{
			// Uses elapsed real time, not the source's play position; it counts only while the
			// music plays, so a pause or stop holds the switch back.
			float timeToWait = s.Clip.length - s.FadeOutDuration; 
			//wait until we're ready to fade out
			while (timeElapsed < timeToWait) 
			{
				if (instance.isPlaying && !instance.isPaused)
					timeElapsed += RealTime.deltaTime;
				yield return null;
			}
			if (instance.masterVolume == 0) {
				instance.GetComponent<AudioSource>().volume = 0;
			} else {
				FadeVolume(instance.GetComponent<AudioSource>().volume / instance.masterVolume, s.FadeOutTo, s.FadeOutDuration);
			}
		}
		
		//wait until the song is finished before switching to the next
		while (timeElapsed < s.Clip.length) 
		{
			if (instance.isPlaying && !instance.isPaused)
				timeElapsed += RealTime.deltaTime;
			yield return null;
		}
			
		//We're done, switch to the next song
		getNext();
	}
	#endregion
	
	#region Playlist Class

	[Serializable]
	private class Playlist
	{
		#region Variables
		//editable
		[SerializeField]
		private bool keyExclusive							= false; // if this is set to exclusive, it will only play when using the key
		[SerializeField]
		private bool loop									= false; //if this playlist should loop or go end to kick off the random song event
		[SerializeField]
		private string key									= string.Empty; //script-referenceable key
		[SerializeField]
		private bool playInOrder							= true;
		[SerializeField]
		private List<Song> songs							= new List<Song>(); //list of songs

		//non-editable
		private int currentSong								= -1;
		private int songsPlayed								= 0;
		#endregion
		
		#region Properties
		public string Key
		{
			get{
				return key;
			}
		}
		
		public bool isKeyExclisive
		{
			get{
				return keyExclusive;
			}
		}
		
		public bool PlayInOrder
		{
			get{
				return playInOrder;
			}
		}
		
		public bool canPlayMore
		{
			get{
				// Looping and key exclusive playlists never run out. Otherwise a playlist ends
				// after songs.Count songs.
				return (loop == true || keyExclusive == true || songsPlayed < songs.Count);
			}
		}
		#endregion
		
		#region Player Functions
		//the song we're playing now
		public Song CurrentSong()
		{	
			if(songs == null || songs.Count == 0)
				return null;
				
			// A playlist that has played all its songs starts over.
			if(!canPlayMore)
				songsPlayed = 0;
			
			// A songsPlayed of 0 means the first call: the list is shuffled once if needed and
			// starts at index 0.
			if(songsPlayed == 0) //we haven't finished setup, do it now
			{
				//increment our played songs
				songsPlayed ++;
				
				//randomize our playlist (if needed)
				if(!playInOrder)
					randomizeList();
				
				//set up our current song
				currentSong = 0;
			}
			
			return songs[currentSong];
		}
		
		public Song NextSong()
		{
			if(songs == null || songs.Count == 0)
				return null;

			songsPlayed ++;
			
			// Shuffled again when NextSong comes before CurrentSong, or when it wraps past the last
			// song.
			if(!playInOrder && (songsPlayed == 1 || currentSong == songs.Count - 1)) // we're looping, re-randomize
			{
				randomizeList();
			}
			
			// Wraps around to 0 after the last song, which is what lets a looping playlist repeat.
			currentSong = (currentSong + 1) % songs.Count; //if we're playing random the list has already been randomized
			
			return songs[currentSong];
		}
		#endregion
		
		#region Private Functions
		//Randomizes our song list
		private void randomizeList()
		{
			// Fisher-Yates shuffle
			System.Random rand = new System.Random();
	        int n = songs.Count;
	        // Fisher-Yates: each position n takes a random element from 0..n, which it includes.
	        while(n > 1)
	        {
	            n--;
	            int k = rand.Next(n + 1);
	            Song value = songs[k];
	            songs[k] = songs[n];
	            songs[n] = value;
        	}
		}
		#endregion
	}
		
	[Serializable]
	private class Song
	{
		#region Variables
		//editor accessable variables
		[SerializeField]
		private AudioClip clip;
		[SerializeField]
		private bool fadeIn;
		[SerializeField]
		private bool fadeOut;
		[SerializeField]
		private float fadeInFrom;
		[SerializeField]
		private float fadeOutTo;
		[SerializeField]
		private float fadeInDuration						= 1;
		[SerializeField]
		private float volume 								= 1;
		[SerializeField]
		private float fadeOutDuration 						= 1;
		#endregion
		
		#region Properties
		public AudioClip Clip
		{
			get{
				return clip;
			}
		}
		
		public float Volume
		{
			get{
				return volume;
			}
		}
		
		public bool FadeIn
		{
			get{
				return fadeIn;
			}
		}
		
		public bool FadeOut
		{
			get{
				return fadeOut;
			}
		}
		
		public float FadeInFrom
		{
			get{
				return fadeInFrom;
			}
		}
		
		public float FadeInDuration
		{
			get{
				return fadeInDuration;
			}
		}
		
		public float FadeOutTo
		{
			get{
				return fadeOutTo;
			}
		}
		
		public float FadeOutDuration
		{
			get{
				return fadeOutDuration;
			}
		}
		#endregion
		
	}
	#endregion
}
