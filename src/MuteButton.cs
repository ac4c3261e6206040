/*
 * Shows whichever of the mute and unmute buttons fits DataSaver.muted. On click it applies this
 * button's mute setting to the listener, to DataSaver and to PlayerPrefs.
 */
using UnityEngine;

public class MuteButton : MonoBehaviour {

	public bool mute;
	public ToggleEnabled muteButtonToggle;
	public ToggleEnabled unmuteButtonToggle;

	// Use this for initialization
	void Start () {

		if (DataSaver.muted){
			muteButtonToggle.Disable();
			unmuteButtonToggle.Enable();
		} else {
			muteButtonToggle.Enable();
			unmuteButtonToggle.Disable();
		}

	
	}
	
	public void Mute_OnClick(){
		
		AudioListener.volume = mute ? 0 : 1;
		
		DataSaver.muted = mute;
		
		// Stored inverted, 0 when muted, which matches the volume MainMenu reads back.
		PlayerPrefs.SetInt("Muted", mute? 0 : 1);
		
	}
}
