/*
 * Drives a UISlider. FillBar animates the value from 0 to 1 over a given number of seconds. When
 * no fill is running, which includes the start because barFilled begins true, the slider instead
 * follows game.GetRemainingTimeRatio() each frame if a game is assigned.
 */
using UnityEngine;

public class TimeBarController : MonoBehaviour {

	private bool startFilling;
	bool barFilled = true;
	float timeToFill = 2.5f;
	private float fillTimer;

    public BasicController game;

	// Use this for initialization
	void Start () {
		var slider = GetComponent<UISlider>();
		slider.value = 0;
		fillTimer = 0;
	}
	
	// Update is called once per frame
	void Update () {
		if (startFilling) {
			fillTimer += Time.deltaTime;
			var slider = GetComponent<UISlider>();
			// For example, with length 2.5 the value is 0.5 after 1.25 s.
			slider.value = fillTimer / timeToFill;

			if (slider.value >= 1) {
				startFilling = false;
				fillTimer = 0;
				barFilled = true;
			}
		}

        // This runs in the same frame that a fill completes, so the bar switches straight to the
        // remaining-time ratio.
        if(game != null && barFilled){
            GetComponent<UISlider>().value = game.GetRemainingTimeRatio();
        }
	
	}

	public void FillBar(float length) {
		timeToFill = length;
		startFilling = true;
		fillTimer = 0;
		barFilled = false;
	}
}
