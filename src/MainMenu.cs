/*
 * Restores the saved mute setting at startup. StartGame either plays the skip-intro animation or
 * clears DataSaver.skipIntro and loads the Main scene after one second.
 */
using UnityEngine;

public class MainMenu : MonoBehaviour {
	
	public TweenAlpha skipIntroChickenBoxAnim;
	public AudioClip introNarration;

	// Use this for initialization
	void Start () {
		
		if (PlayerPrefs.HasKey("Muted")){
			int mute = PlayerPrefs.GetInt("Muted");
			// The saved value is 1 for sound on and 0 for muted, so it serves directly as the
			// listener volume.
			AudioListener.volume = mute;
			
			DataSaver.muted = mute == 0;
		}
		
	}
		
	public void StartGame(){
		//skip intro
		if (PlayerPrefs.HasKey("SeenIntro")){
			skipIntroChickenBoxAnim.PlayForward();
		} else { //show intro
			DataSaver.skipIntro = false;
			Task.DeferredCall(1f, delegate{
				Application.LoadLevel("Main");
			});
		}
		
	}
	
}
