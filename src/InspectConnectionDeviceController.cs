/*
 * Ends the inspect-connection-device step: EndStep shows positive feedback and one second later
 * tells the FallProtectionController to finish the step, while Reset rewinds the device tween.
 */
using UnityEngine;

public class InspectConnectionDeviceController : MonoBehaviour {

	public FallProtectionController game;
	public TweenPosition deviceTween;

	// Use this for initialization
	void Start () {
		game = GameObject.Find ("FallProtectionController").GetComponent<FallProtectionController>();
	}
	
	public void Reset(){
		deviceTween.ResetToBeginning ();
	}
	
	public void EndStep(){
		game.feedback.Show ("Good!",Feedback.Goodness.Good);
		Task.DeferredCall (1f, game.EndCurrentStep);
	}
	
}
