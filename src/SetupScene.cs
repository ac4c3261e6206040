/*
 * Shows the building model that matches GameStateData.bridgeType and hides all of them again
 * afterwards. Start and EndThisStep deactivate all five models and ShowBuilding activates one.
 * Ok_OnClick ends the step on the controller first and hides the models a second later.
 */
using UnityEngine;

public class SetupScene : MonoBehaviour
{
	private void Start()
	{
		this.concrete40Object.SetActive(false);
		this.concrete18Object.SetActive(false);
		this.steel30Object.SetActive(false);
		this.steel17Object.SetActive(false);
		this.pierObject.SetActive(false);
	}

	public void ShowBuilding()
	{
		if (GameStateData.instance.bridgeType == BridgeType.ConcreteSlab)
		{
			this.concrete40Object.SetActive(true);
		}
		else if (GameStateData.instance.bridgeType == BridgeType.ConcreteCurby || GameStateData.instance.bridgeType == BridgeType.ConcreteRebar)
		{
			this.concrete18Object.SetActive(true);
		}
		else if (GameStateData.instance.bridgeType == BridgeType.SteelStandard)
		{
			this.steel30Object.SetActive(true);
		}
		else if (GameStateData.instance.bridgeType == BridgeType.SteelCrossArms)
		{
			this.steel17Object.SetActive(true);
		}
		else
		{
			this.pierObject.SetActive(true);
		}
	}

	public void Ok_OnClick()
	{
		this.game.EndCurrentStep();
		// Hiding is delayed by one second through Task.DeferredCall, so the building stays visible
		// for that second after the step ends.
		Task.DeferredCall(1f, this.EndThisStep);
	}

	public void EndThisStep()
	{
		this.concrete40Object.SetActive(false);
		this.concrete18Object.SetActive(false);
		this.steel30Object.SetActive(false);
		this.steel17Object.SetActive(false);
		this.pierObject.SetActive(false);
	}

	public GameObject concrete40Object;

	public GameObject concrete18Object;

	public GameObject steel30Object;

	public GameObject steel17Object;

	public GameObject pierObject;

	public FallProtectionController game;
}
