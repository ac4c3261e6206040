/*
 * Runs the anchor-point choice: SpawnNewScene instantiates the next bridge prefab from a shuffled
 * deck, records its bridge type and routes every AnchorPoint click to SelectPoint. SelectPoint
 * keeps one chosen point and deselects the rest. ConfirmSelection locks the colliders, stores the
 * choice in GameStateData, awards points and ends the step on the shared FallProtectionController.
 * Touch dragging tilts the camera only after StartStep's one-second delay and until confirmation,
 * and Reset destroys the spawned bridge before the next spawn.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SelectAnchorPointController : MonoBehaviour
{
	private void Start()
	{
		this.anchorPointPrefabs.Shuffle<GameObject>();
		// Needs a scene object named FallProtectionController that carries this component; without
		// it the lookup throws.
		this.game = GameObject.Find("FallProtectionController").GetComponent<FallProtectionController>();
		this.canDrag = false;
	}

	private void Update()
	{
	}

	public void StartStep()
	{
		Task.DeferredCall(1f, delegate()
		{
			this.canDrag = true;
		});
	}

	private void EndThisStep()
	{
		// True if any point in the spawned bridge has type IBeamHorizontalLifeline, whether or not
		// that point was chosen.
		bool wasIBeamInScene = false;
		for (int i = 0; i < this.possiblePoints.Length; i++)
		{
			if (this.possiblePoints[i].type == AnchorPointType.IBeamHorizontalLifeline)
			{
				wasIBeamInScene = true;
			}
		}
		GameStateData.instance.wasIBeamInScene = wasIBeamInScene;
		GameStateData.instance.selectedAnchorPointType = this.selectedPoint.type;
		GameStateData.instance.selectedAnchorPoint = this.selectedPoint;
		// A goodness outside Good, Ok and Bad adds no points, but the step still ends.
		if (this.selectedPoint.GetGoodness() == Feedback.Goodness.Good)
		{
			this.game.AddGoodPoints();
		}
		else if (this.selectedPoint.GetGoodness() == Feedback.Goodness.Ok)
		{
			this.game.AddOKPoints();
		}
		else if (this.selectedPoint.GetGoodness() == Feedback.Goodness.Bad)
		{
			this.game.AddBadPoints();
		}
		this.game.EndCurrentStep();
	}

	public void SpawnNewScene()
	{
		// Each prefab is used once before any repeats; with three prefabs, the fourth spawn moves
		// all used ones back, reshuffles them and starts over.
		if (this.anchorPointPrefabs.Count <= 0)
		{
			this.anchorPointPrefabs.AddRange(this.usedPrefabs);
			this.anchorPointPrefabs.Shuffle<GameObject>();
			this.usedPrefabs.Clear();
		}
		this.currentAnchorPointPrefab = UnityEngine.Object.Instantiate<GameObject>(this.anchorPointPrefabs[0]);
		this.usedPrefabs.Add(this.anchorPointPrefabs[0]);
		this.anchorPointPrefabs.RemoveAt(0);
		this.currentAnchorPointPrefab.transform.position = this.spawnPoint.position;
		this.currentAnchorPointPrefab.transform.SetParent(this.spawnPoint);
		this.currentAnchorPointPrefab.transform.localRotation = Quaternion.identity;
		this.currentAnchorPointPrefab.transform.localScale = new Vector3(0.1744183f, 0.1744183f, 0.1744183f);
		this.possiblePoints = this.currentAnchorPointPrefab.transform.GetComponentsInChildren<AnchorPoint>();
		for (int i = 0; i < this.possiblePoints.Length; i++)
		{
			this.possiblePoints[i].onClick = this.SelectPoint;
		}
		// Instantiate appends "(Clone)" to the name; a prefab whose name matches none of these
		// leaves bridgeType at its previous value.
		if (this.currentAnchorPointPrefab.name == "Bridge_Concrete_1(Clone)")
		{
			GameStateData.instance.bridgeType = BridgeType.ConcreteSlab;
		}
		else if (this.currentAnchorPointPrefab.name == "Bridge_Concrete_2(Clone)")
		{
			GameStateData.instance.bridgeType = BridgeType.ConcreteCurby;
		}
		else if (this.currentAnchorPointPrefab.name == "Bridge_Concrete_3(Clone)")
		{
			GameStateData.instance.bridgeType = BridgeType.ConcreteRebar;
		}
		else if (this.currentAnchorPointPrefab.name == "Bridge_Steel_1(Clone)")
		{
			GameStateData.instance.bridgeType = BridgeType.SteelStandard;
		}
		else if (this.currentAnchorPointPrefab.name == "Bridge_Steel_2(Clone)")
		{
			GameStateData.instance.bridgeType = BridgeType.SteelCrossArms;
		}
		else if (this.currentAnchorPointPrefab.name == "Bridge_Piers_1(Clone)")
		{
			GameStateData.instance.bridgeType = BridgeType.Piers;
		}
	}

	public void SelectPoint(GameObject target)
	{
		// The target must carry an AnchorPoint, and the confirm label uses that object's name.
		this.selectedPoint = target.GetComponent<AnchorPoint>();
		this.okButtonToggle.Enable();
		this.buttonLabel.text = "Select " + this.selectedPoint.name + "?";
		this.okButtonContainerTween.PlayForward();
		for (int i = 0; i < this.possiblePoints.Length; i++)
		{
			if (this.possiblePoints[i] != this.selectedPoint)
			{
				this.possiblePoints[i].Deselect();
			}
		}
	}

	public void ConfirmSelection()
	{
		for (int i = 0; i < this.possiblePoints.Length; i++)
		{
			this.possiblePoints[i].ToggleCollider(false);
		}
		this.canDrag = false;
		this.EndThisStep();
	}

	public void Reset()
	{
		// DestroyImmediate removes the bridge at once, so it is already gone if SpawnNewScene runs
		// in the same frame.
		UnityEngine.Object.DestroyImmediate(this.currentAnchorPointPrefab);
		this.okButtonToggle.Disable();
		this.okButtonContainerTween.PlayReverse();
	}

	public void DragCamera()
	{
		if (this.canDrag && Input.touchCount > 0 && !UICamera.GetTouch(0, false).isOverUI)
		{
			// The drag delta is scaled by Time.timeScale, so dragging does nothing while the game
			// is paused, and the factor is clamped to 0..1.
			this.mouseDragFactor = Mathf.Clamp(this.mouseDragFactor + Input.GetTouch(0).deltaPosition.y * this.touchDragSpeed * Time.timeScale * 6f, 0f, 1f);
			this.TiltCamera(this.mouseDragFactor);
		}
	}

	public void TiltCamera(float value)
	{
		// A value of 1 gives rotation 0 and a value of 0 gives 2 * cameraMaxRot; with cameraMaxRot
		// 20 and a value of 0.5, the X angle is (20 - 10) * 2 = 20 degrees.
		float cameraXRotation = this.cameraMaxRot * value;
		this.camera3D.transform.localRotation = Quaternion.Euler((this.cameraMaxRot - cameraXRotation) * 2f, 0f, 0f);
	}

	private float mouseDragFactor = 1f;

	public Transform spawnPoint;

	public List<GameObject> anchorPointPrefabs;

	public List<GameObject> usedPrefabs;

	public GameObject currentAnchorPointPrefab;

	public AnchorPoint[] possiblePoints;

	public AnchorPoint selectedPoint;

	public FallProtectionController game;

	private bool canDrag;

	public Camera camera3D;

	public float cameraMaxRot;

	public float mouseDragSpeed;

	public float touchDragSpeed;

	private Vector3 prevMousePosition;

	public ToggleEnabled okButtonToggle;

	public UILabel buttonLabel;

	public UITweener okButtonContainerTween;
}
