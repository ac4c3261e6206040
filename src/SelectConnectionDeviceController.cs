/*
 * Builds the connection-device step from earlier choices and scores the player's pick. SetupScene
 * reads bridgeType and selectedAnchorPointType from GameStateData, spawns the matching building
 * prefab, works out the fall height and moves one random good and one random bad lanyard button
 * into the display grid. The Select methods record a ConnectorDevice, reveal the analyze button
 * and set its label. Analyze then adds that device's length to GameStateData.lineLength, awards
 * good or bad points and ends the step. SetupScene must run after the anchor-point step has filled
 * in GameStateData; Reset only restores the height text and hides the button.
 */
using System.Collections.Generic;
using UnityEngine;

public class SelectConnectionDeviceController : MonoBehaviour
{
	private void Start()
	{
		// Depends on a scene object named FallProtectionController, as the anchor-point step does.
		this.game = GameObject.Find("FallProtectionController").GetComponent<FallProtectionController>();
		this.heightText.text = "Height: --'";
	}

	public void SetupScene()
	{
		// Moves every lanyard button back to storage and unticks it, so only the two buttons
		// chosen below are shown this round.
		for (int i = 0; i < this.allLanyardButtons.Count; i++)
		{
			this.allLanyardButtons[i].transform.parent = this.buttonStorageGrid.transform;
			this.allLanyardButtons[i].GetComponent<UIToggle>().Set(false);
		}
		this.buttonStorageGrid.Reposition();
		// Clears the building left from a previous round; DestroyImmediate removes it before the
		// new one is spawned.
		if (this.currentPrefab != null)
		{
			UnityEngine.Object.DestroyImmediate(this.currentPrefab.gameObject);
		}
		// Each branch sets a base height and a buildingHeight level (2 for bases 40 and 30, 1 for
		// the rest), then picks a prefab by anchor type and adjusts the height; ConcreteSlab with
		// ElevatedHorizontalLifeline gives 40 + 4 = 44.
		if (GameStateData.instance.bridgeType == BridgeType.ConcreteSlab)
		{
			this.currentHeight = 40f;
			GameStateData.instance.buildingHeight = 2;
			if (GameStateData.instance.selectedAnchorPointType == AnchorPointType.ElevatedHorizontalLifeline || GameStateData.instance.selectedAnchorPointType == AnchorPointType.ConcreteAnchorLifeline)
			{
				this.currentPrefab = UnityEngine.Object.Instantiate<GameObject>(this._concrete_40ft_Lineline);
				this.currentHeight += 4f;
			}
			else if (GameStateData.instance.selectedAnchorPointType == AnchorPointType.WoodenGuardrail)
			{
				this.currentPrefab = UnityEngine.Object.Instantiate<GameObject>(this._concrete_40ft_Guardrail);
				this.currentHeight += 3f;
			}
			else
			{
				this.currentPrefab = UnityEngine.Object.Instantiate<GameObject>(this._concrete_40ft_AtGrade);
			}
			// Random.Range with int arguments excludes the upper bound, so the index stays inside
			// the list; each good and bad list needs at least one entry or the indexing throws.
			int goodIndx = UnityEngine.Random.Range(0, this._concrete1_GoodLanyardButtons.Count);
			int badIndx = UnityEngine.Random.Range(0, this._concrete1_BadLanyardButtons.Count);
			this._concrete1_GoodLanyardButtons[goodIndx].transform.parent = this.buttonDisplayGrid.transform;
			this._concrete1_BadLanyardButtons[badIndx].transform.parent = this.buttonDisplayGrid.transform;
		}
		else if (GameStateData.instance.bridgeType == BridgeType.ConcreteCurby)
		{
			this.currentHeight = 18f;
			// ConcreteAnchor and any anchor other than YellowMetalGuardrail use the at-grade model
			// at 18; the yellow guardrail adds 3, giving 21.
			GameStateData.instance.buildingHeight = 1;
			if (GameStateData.instance.selectedAnchorPointType == AnchorPointType.ConcreteAnchor)
			{
				this.currentPrefab = UnityEngine.Object.Instantiate<GameObject>(this._concrete_18ft_atGrade);
			}
			else if (GameStateData.instance.selectedAnchorPointType == AnchorPointType.YellowMetalGuardrail)
			{
				this.currentPrefab = UnityEngine.Object.Instantiate<GameObject>(this._concrete_18ft_Guardrail);
				this.currentHeight += 3f;
			}
			else
			{
				this.currentPrefab = UnityEngine.Object.Instantiate<GameObject>(this._concrete_18ft_atGrade);
			}
			int goodIndx = UnityEngine.Random.Range(0, this._concrete2_GoodLanyardButtons.Count);
			int badIndx = UnityEngine.Random.Range(0, this._concrete2_BadLanyardButtons.Count);
			this._concrete2_GoodLanyardButtons[goodIndx].transform.parent = this.buttonDisplayGrid.transform;
			this._concrete2_BadLanyardButtons[badIndx].transform.parent = this.buttonDisplayGrid.transform;
		}
		else if (GameStateData.instance.bridgeType == BridgeType.ConcreteRebar)
		{
			// Every anchor except RebarLoop uses the guardrail model and adds 3, giving 21.
			this.currentHeight = 18f;
			GameStateData.instance.buildingHeight = 1;
			if (GameStateData.instance.selectedAnchorPointType == AnchorPointType.RebarLoop)
			{
				this.currentPrefab = UnityEngine.Object.Instantiate<GameObject>(this._concrete_18ft_atGrade);
			}
			else if (GameStateData.instance.selectedAnchorPointType == AnchorPointType.WoodenGuardrail)
			{
				this.currentPrefab = UnityEngine.Object.Instantiate<GameObject>(this._concrete_18ft_Guardrail);
				this.currentHeight += 3f;
			}
			else
			{
				this.currentPrefab = UnityEngine.Object.Instantiate<GameObject>(this._concrete_18ft_Guardrail);
				this.currentHeight += 3f;
			}
			int goodIndx = UnityEngine.Random.Range(0, this._concrete3_GoodLanyardButtons.Count);
			int badIndx = UnityEngine.Random.Range(0, this._concrete3_BadLanyardButtons.Count);
			this._concrete3_GoodLanyardButtons[goodIndx].transform.parent = this.buttonDisplayGrid.transform;
			this._concrete3_BadLanyardButtons[badIndx].transform.parent = this.buttonDisplayGrid.transform;
		}
		else if (GameStateData.instance.bridgeType == BridgeType.SteelStandard)
		{
			this.currentHeight = 30f;
			GameStateData.instance.buildingHeight = 2;
			if (GameStateData.instance.selectedAnchorPointType == AnchorPointType.ElevatedHorizontalLifeline || GameStateData.instance.selectedAnchorPointType == AnchorPointType.ConcreteAnchorLifeline)
			{
				this.currentPrefab = UnityEngine.Object.Instantiate<GameObject>(this._steel_30ft_Lifeline);
				this.currentHeight += 1.5f;
			}
			else if (GameStateData.instance.selectedAnchorPointType == AnchorPointType.YellowMetalGuardrail)
			{
				this.currentPrefab = UnityEngine.Object.Instantiate<GameObject>(this._steel_30ft_Guardrail);
				this.currentHeight += 3f;
			}
			else
			{
				this.currentPrefab = UnityEngine.Object.Instantiate<GameObject>(this._steel_30ft_AtGrade);
			}
			int goodIndx = UnityEngine.Random.Range(0, this._steel1_GoodLanyardButtons.Count);
			int badIndx = UnityEngine.Random.Range(0, this._steel1_BadLanyardButtons.Count);
			this._steel1_GoodLanyardButtons[goodIndx].transform.parent = this.buttonDisplayGrid.transform;
			this._steel1_BadLanyardButtons[badIndx].transform.parent = this.buttonDisplayGrid.transform;
		}
		else if (GameStateData.instance.bridgeType == BridgeType.SteelCrossArms)
		{
			// Any anchor other than the lifelines and the wooden guardrail uses the cross-arm
			// strap model and lowers the height to 17 - 4.5 = 12.5.
			this.currentHeight = 17f;
			GameStateData.instance.buildingHeight = 1;
			if (GameStateData.instance.selectedAnchorPointType == AnchorPointType.ElevatedHorizontalLifeline || GameStateData.instance.selectedAnchorPointType == AnchorPointType.ConcreteAnchorLifeline)
			{
				this.currentPrefab = UnityEngine.Object.Instantiate<GameObject>(this._steel_17ft_Lifeline);
				this.currentHeight += 1.5f;
			}
			else if (GameStateData.instance.selectedAnchorPointType == AnchorPointType.WoodenGuardrail)
			{
				this.currentPrefab = UnityEngine.Object.Instantiate<GameObject>(this._steel_17ft_Guardrail);
				this.currentHeight += 3f;
			}
			else
			{
				this.currentPrefab = UnityEngine.Object.Instantiate<GameObject>(this._steel_17ft_CrossArmStrap);
				this.currentHeight -= 4.5f;
			}
			int goodIndx = UnityEngine.Random.Range(0, this._steel2_GoodLanyardButtons.Count);
			int badIndx = UnityEngine.Random.Range(0, this._steel2_BadLanyardButtons.Count);
			this._steel2_GoodLanyardButtons[goodIndx].transform.parent = this.buttonDisplayGrid.transform;
			this._steel2_BadLanyardButtons[badIndx].transform.parent = this.buttonDisplayGrid.transform;
		}
		else if (GameStateData.instance.bridgeType == BridgeType.Piers)
		{
			// Only AtGradeHorizontalLifeline lowers the height, to 18 - 5 = 13; ConcreteAnchor and
			// any other anchor keep 18.
			this.currentHeight = 18f;
			GameStateData.instance.buildingHeight = 1;
			if (GameStateData.instance.selectedAnchorPointType == AnchorPointType.ConcreteAnchor)
			{
				this.currentPrefab = UnityEngine.Object.Instantiate<GameObject>(this._pier_18ft_Anchor);
			}
			else if (GameStateData.instance.selectedAnchorPointType == AnchorPointType.AtGradeHorizontalLifeline)
			{
				this.currentPrefab = UnityEngine.Object.Instantiate<GameObject>(this._pier_18ft_AtGrade);
				this.currentHeight -= 5f;
			}
			else
			{
				this.currentPrefab = UnityEngine.Object.Instantiate<GameObject>(this._pier_18ft_AtGrade);
			}
			int goodIndx = UnityEngine.Random.Range(0, this._piers1_GoodLanyardButtons.Count);
			int badIndx = UnityEngine.Random.Range(0, this._piers1_BadLanyardButtons.Count);
			this._piers1_GoodLanyardButtons[goodIndx].transform.parent = this.buttonDisplayGrid.transform;
			this._piers1_BadLanyardButtons[badIndx].transform.parent = this.buttonDisplayGrid.transform;
		}
		this.currentPrefab.transform.parent = this.buildingSpawnPoint.transform;
		this.currentPrefab.transform.localScale = new Vector3(0.92f, 0.92f, 0.92f);
		this.currentPrefab.transform.localPosition = Vector3.zero;
		// Shuffle and then Reposition lay out the two chosen buttons in the display grid.
		this.buttonDisplayGrid.Shuffle();
		this.buttonDisplayGrid.Reposition();
		// Stores the adjusted height, for example 44 or 12.5, in GameStateData.
		GameStateData.instance.fallHeight = this.currentHeight;
	}

	public void Analyze()
	{
		// Adds to lineLength instead of replacing it, so the value grows by the device length on
		// top of what GameStateData already held; with default settings the shock-absorbing web
		// lanyard adds 9.5.
		if (this.selectedDevice == ConnectorDevice.WebLanyard6ShkAbsrb3_5)
		{
			GameStateData.instance.lineLength += this.webLanayardShkAbsrb;
		}
		else if (this.selectedDevice == ConnectorDevice.SelfRetractingLanyard5)
		{
			GameStateData.instance.lineLength += this.retractingLanyardLength;
		}
		else if (this.selectedDevice == ConnectorDevice.RopeLanyard6)
		{
			GameStateData.instance.lineLength += this.ropeLanyardLength;
		}
		else if (this.selectedDevice == ConnectorDevice.WebLanyard6)
		{
			GameStateData.instance.lineLength += this.webLanyardLength;
		}
		else
		{
			// This branch covers TwoWebLaynards12 and also None, so confirming without a selection
			// still adds twoWebLanyardsLength (12 by default).
			GameStateData.instance.lineLength += this.twoWebLanyardsLength;
		}
		GameStateData.instance.selectedConnectorDevice = this.selectedDevice;
		// The self-retracting lanyard always scores good, the shock-absorbing web lanyard scores
		// good only when buildingHeight is 2, and every other device, None included, scores bad.
		if (this.selectedDevice == ConnectorDevice.SelfRetractingLanyard5)
		{
			this.game.AddGoodPoints();
		}
		else if (this.selectedDevice == ConnectorDevice.WebLanyard6ShkAbsrb3_5 && GameStateData.instance.buildingHeight == 2)
		{
			this.game.AddGoodPoints();
		}
		else
		{
			this.game.AddBadPoints();
		}
		// EndCurrentStep is handed to Task.DeferredCall with zero delay instead of being called
		// inline.
		Task.DeferredCall(0f, this.game.EndCurrentStep);
	}

	private void EndThisStep()
	{
		this.game.EndCurrentStep();
	}

	public void Reset()
	{
		this.heightText.text = "Height: --'";
		this.analyzeButtonTween.PlayReverse();
	}

	/// <summary>
	/// Each Select method only records the device and shows the analyze button; nothing is scored
	/// until Analyze.
	/// </summary>
	public void SelectWebLanyard6()
	{
		this.selectedDevice = ConnectorDevice.WebLanyard6;
		this.analyzeButtonTween.PlayForward();
		this.buttonLabel.text = "Select Web Lanyard";
	}

	public void SelectRopeLanyard6()
	{
		this.selectedDevice = ConnectorDevice.RopeLanyard6;
		this.analyzeButtonTween.PlayForward();
		this.buttonLabel.text = "Select Rope Lanyard";
	}

	public void SelectWebLanyard6ShkAbsrb3_5()
	{
		this.selectedDevice = ConnectorDevice.WebLanyard6ShkAbsrb3_5;
		this.analyzeButtonTween.PlayForward();
		this.buttonLabel.text = "Select Web Lanyard w/ Shock Absorber";
	}

	public void SelectRetractingLanyard5()
	{
		this.selectedDevice = ConnectorDevice.SelfRetractingLanyard5;
		this.analyzeButtonTween.PlayForward();
		this.buttonLabel.text = "Select Retracting Lanyard";
	}

	public void SelectTwoLanyards()
	{
		this.selectedDevice = ConnectorDevice.TwoWebLaynards12;
		this.analyzeButtonTween.PlayForward();
		this.buttonLabel.text = "Select Two Lanyards";
	}

	/// <summary>
	/// Stays None until a Select method runs; Reset does not clear the last choice.
	/// </summary>
	public ConnectorDevice selectedDevice = ConnectorDevice.None;

	public List<GameObject> allLanyardButtons = new List<GameObject>();

	/// <summary>
	/// Lengths that Analyze adds to lineLength, one per device.
	/// </summary>
	public float webLanyardLength = 6f;

	public float ropeLanyardLength = 6f;

	public float webLanayardShkAbsrb = 9.5f;

	public float retractingLanyardLength = 5f;

	public float twoWebLanyardsLength = 12f;

	private ConnectorDevice connectorPlayerShouldChoose;

	public GameObject _concrete_18ft_atGrade;

	public GameObject _concrete_18ft_Guardrail;

	public GameObject _concrete_40ft_AtGrade;

	public GameObject _concrete_40ft_Guardrail;

	public GameObject _concrete_40ft_Lineline;

	public GameObject _steel_30ft_Guardrail;

	public GameObject _steel_30ft_Lifeline;

	public GameObject _steel_30ft_AtGrade;

	public GameObject _steel_17ft_Guardrail;

	public GameObject _steel_17ft_Lifeline;

	public GameObject _steel_17ft_CrossArmStrap;

	public GameObject _pier_18ft_Anchor;

	public GameObject _pier_18ft_AtGrade;

	public GameObject buildingSpawnPoint;

	public List<GameObject> _concrete1_GoodLanyardButtons;

	public List<GameObject> _concrete1_BadLanyardButtons;

	public List<GameObject> _concrete2_GoodLanyardButtons;

	public List<GameObject> _concrete2_BadLanyardButtons;

	public List<GameObject> _concrete3_GoodLanyardButtons;

	public List<GameObject> _concrete3_BadLanyardButtons;

	public List<GameObject> _steel1_GoodLanyardButtons;

	public List<GameObject> _steel1_BadLanyardButtons;

	public List<GameObject> _steel2_GoodLanyardButtons;

	public List<GameObject> _steel2_BadLanyardButtons;

	public List<GameObject> _piers1_GoodLanyardButtons;

	public List<GameObject> _piers1_BadLanyardButtons;

	public UIGrid buttonDisplayGrid;

	public UIGrid buttonStorageGrid;

	public GameObject currentPrefab;

	public float currentHeight;

	public TextMesh heightText;

	public UITweener analyzeButtonTween;

	public FallProtectionController game;

	public UILabel buttonLabel;
}
