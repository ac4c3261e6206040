/*
 * Drives the end-of-run results panel. The setter methods write caller-supplied text into NGUI
 * labels, and SetStars picks one of four textures for the stars display. Show enables the restart
 * button and plays the onStart tween group, while Hide plays the startButtonPressed group. Apart
 * from the serialized references, the class keeps no state, so callers can fill the labels in any
 * order around Show.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class EndScreen : MonoBehaviour {

    public TweenGroup onStart;
    public TweenGroup startButtonPressed;
    public TweenGroup menuButtonPressed;
	[SerializeField]
	private UILabel mainLabel;
	[SerializeField]
	private UILabel scoreLabel;
	[SerializeField]
    private UILabel feedbackLabel;
	[SerializeField]
    private ToggleEnabled restartButton;
	public ToggleEnabled certificateToggle;
	public ToggleEnabled certificateLabelToggle;

	public UILabel safetyFactorLabel;
	public UILabel fallsLabel;
	[SerializeField]
	private UITexture starsTexture;

	[SerializeField]
	private Texture zeroStars;
	[SerializeField]
	private Texture oneStar;
	[SerializeField]
	private Texture twoStars;
	[SerializeField]
	private Texture threeStars;


	// Use this for initialization
	void Start () {

	}

	// Update is called once per frame
	void Update () {
	
	}

	public void SetMainText(string text) {
		mainLabel.text = text;
	}
	public void SetScoreString(string input){
		scoreLabel.text = input;
	}
	public void SetSafetyFactor(string input){
		safetyFactorLabel.text = input;
	}
    public void SetFeedbackText(string feedback) {
        feedbackLabel.text = feedback;
    }

	public void SetFallsCount(int input){
		// The int is shown as plain digits; for example, 3 falls becomes the text "3".
		fallsLabel.text = input.ToString();
	}

	public void ToggleCertificateButton(bool on){
	}

	/// <summary>
	/// With no starsTexture assigned this does nothing, and a value outside 0 to 3 leaves the
	/// texture that is already shown.
	/// </summary>
	public void SetStars(int stars){
		if (starsTexture == null) {
			return;
		}

		if (stars==0) {
			starsTexture.mainTexture = zeroStars;
		} else if (stars==1) {
			starsTexture.mainTexture= oneStar;
		} else if (stars==2) {
			starsTexture.mainTexture = twoStars;
		} else if (stars==3){
			starsTexture.mainTexture = threeStars;
		}
	}

    public void Show() {
            restartButton.Enable();
		onStart.Play();
    }

    public void Hide() {
		// Hiding is done by playing the startButtonPressed tween group.
		startButtonPressed.Play ();
    }

	IEnumerator HideDelayed() {
		Hide ();

		yield return new WaitForSeconds (1f);
    }
}
