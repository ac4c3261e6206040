/*
 * Runs the anchorage-device choice step. ShowOptions slides in a panel with two or three device
 * buttons, depending on the selected anchor point. Each Select method records a device, updates
 * the confirm label and enables the OK button. ConfirmSelection hides the panels, scores the
 * choice against the anchor point type and ends the step, and Reset clears the choice for the next
 * round.
 */
using UnityEngine;

public class SelectAnchorDeviceController : MonoBehaviour {

	public AnchorageDevice selectedDevice;
	
	public TweenPosition anchorageOptionsTween_3;
	public TweenPosition anchorageOptionsTween_2;
	public UITweener selectButtonTween;
	public UILabel selectButtonLabel;
	public TweenAlpha uiPanelTween;
	
	public FallProtectionController game;
	public ToggleEnabled okButtonToggle;

	// Use this for initialization
	void Start () {
		game = GameObject.Find ("FallProtectionController").GetComponent<FallProtectionController>();
		
		// Keeps the confirm button hidden until a device is picked.
		selectButtonTween.PlayReverse();
		
	}		
	
	public void ShowOptions(){
		
		//show the right number of device choices
		if (GameStateData.instance.selectedAnchorPoint.deviceChoices.Count == 3){
			anchorageOptionsTween_3.PlayForward();
		} else {
			anchorageOptionsTween_2.PlayForward();
		}
		
	}

	
	/// <summary>
	/// Scoring table: Cross Arm Strap scores good on Column, IBeam and IBeamOpenEnd; Beam Clamp
	/// scores good only on Column and IBeam; Lanyard or no choice always scores bad. Example: Beam
	/// Clamp on IBeamOpenEnd adds bad points.
	/// </summary>
	void EndThisStep(){
		
		if (selectedDevice == AnchorageDevice.CrossArmStrap){
			
			
			if (GameStateData.instance.selectedAnchorPointType == AnchorPointType.Column || 
			    GameStateData.instance.selectedAnchorPointType == AnchorPointType.IBeam ||
			    GameStateData.instance.selectedAnchorPointType == AnchorPointType.IBeamOpenEnd){
				game.AddGoodPoints ();
			} else {
				game.AddBadPoints();
			}
			
		} else if (selectedDevice == AnchorageDevice.BeamClamp){
			
			
			if (GameStateData.instance.selectedAnchorPointType == AnchorPointType.Column ||
			    GameStateData.instance.selectedAnchorPointType == AnchorPointType.IBeam){
				game.AddGoodPoints ();
			} else {
				game.AddBadPoints();
			}
			
			
		} else {
			
			game.AddBadPoints();
			
		}
		
		game.EndCurrentStep();
		
		
	}
	
	#region edit
	
	public void SelectCrossArm(){
		
		selectedDevice = AnchorageDevice.CrossArmStrap;
		
		selectButtonLabel.text = "Select Cross Arm Strap?";
		
		selectButtonTween.PlayForward();
		
		okButtonToggle.Enable ();
		
	}
	
	public void SelectBeamClamp(){
		
		selectedDevice = AnchorageDevice.BeamClamp;
		
		selectButtonLabel.text = "Select Beam Clamp?";
		
		selectButtonTween.PlayForward();
		
		okButtonToggle.Enable ();
		
	}
	
	public void SelectLanyard(){
		
		selectedDevice = AnchorageDevice.Lanyard;
		
		selectButtonLabel.text = "Select Lanyard?";
		
		selectButtonTween.PlayForward();
		
		okButtonToggle.Enable ();
		
	}
	
	public void ConfirmSelection(){
		
		// Both panels are reversed because only one was shown and this method does not track
		// which.
		anchorageOptionsTween_2.PlayReverse();
		anchorageOptionsTween_3.PlayReverse();
		
		EndThisStep();
		
		selectButtonTween.PlayReverse();
		
	}
	
	public void Reset(){
		
		selectedDevice = AnchorageDevice.None;
		
		okButtonToggle.Disable ();
		
		selectButtonTween.PlayReverse();
		
	}
	
	#endregion
}
