/*
 * Drives a ragdoll figure that stays frozen until pushed off, then falls on a rope drawn from its
 * back to an anchor. Start collects the child rigidbodies, holds them kinematic and builds a box
 * collider along the rope. PushOff releases the bodies, applies force and random torque, and
 * schedules any harness, chest strap or anchor failure. Update arms stop detection, CheckStopped
 * reports when the bodies settle, and LateUpdate redraws the rope each frame, bending it where
 * RopeCollider reports a hit.
 */
using UnityEngine;
using System.Collections.Generic;
using Calnoro.Net;

public class DropDude : MonoBehaviour 
{
	public List<Rigidbody> rigidbodies;
	public Rigidbody pushingPointRigidbody;
	public Rigidbody upperPushPoint;
	
	public float pushPower;
	
	public SpringJoint ropeJoint;
	public GameObject bodyConnectPointGameobject;
	
	public Vector3 startingPos;
	public Quaternion startingRot;

	public GameObject[] damagedHarnessObjects;
	public GameObject[] badChestStrapObjects;

	private float currentVelocity;

	///
	/// Boolean if you want me to drop him or not
	///
	public bool guyDropped = false;
	/// <summary>
	/// Update sets this once any body exceeds 0.5 speed after the drop. Until then CheckStopped
	/// returns false, so a figure that has not started falling never counts as stopped.
	/// </summary>
	private bool checkingForStoppage = false;
	public bool dropHimNow = false;
	
	LineRenderer line;
	/// <summary>
	/// Boolean if the harness is bad or not
	/// </summary>
	public bool badHarness = false;
	/// <summary>
	/// Boolean if the cheststrap is bad or not
	/// </summary>
	public bool badCheststrap = false;

	/// <summary>
	/// Boolean if the anchor point is good
	/// </summary>
	public bool badAnchorPoint = false;

	BoxCollider col;
	
	public GameObject hintArrow;
	private Task showHintTask;
	
	public AudioClip[] pushSounds;
	
	// Use this for initialization
	void Start () 
	{
		Rigidbody[] childBodies = GetComponentsInChildren<Rigidbody>();
		for( int i = 0; i < childBodies.Length; i++)
		{
			// Bodies whose names contain "Joint" are left out, so the kinematic toggle and the
			// speed checks act only on the remaining bodies.
			if(!childBodies[i].name.Contains("Joint"))
			{
				rigidbodies.Add(childBodies[i]);
			}
		}
		
		ToggleDroppable(false);
		
		line = GetComponentInChildren<LineRenderer>();

		col = new GameObject("Collider").AddComponent<BoxCollider>();
		col.gameObject.layer = 9;
		col.gameObject.AddMissingComponent<RopeCollider>();
		col.gameObject.AddMissingComponent<Rigidbody>();
		col.isTrigger = false;
		col.transform.parent = line.transform;

		if(ropeJoint.connectedBody == null)
			ropeJoint.connectedBody = GameObject.Find("RopeConnectPoint").GetComponent<Rigidbody>();

		// If the figure starts farther from the anchor than the joint's max distance, the limit is
		// raised to that distance so the spring does not pull the body in at the start.
		float currDist = Vector3.Distance(ropeJoint.transform.position, ropeJoint.connectedBody.transform.position);
		if( currDist > ropeJoint.maxDistance )
		{
			Debug.Log("Making line longer");
			ropeJoint.maxDistance = currDist;
		}

		hintArrow.SetActive(false);
		showHintTask = Task.DeferredCall(5f, ()=>{hintArrow.SetActive(true);});
	}
	
	void Update()
	{
		if(guyDropped && !checkingForStoppage)
		{
			for( int i = 0; i < rigidbodies.Count; i++)
			{
				if(rigidbodies[i].velocity.magnitude > 0.5f)
				{
					checkingForStoppage = true;
				}	
			}
		}
	}
	
	public void BreakAnchorPoint()
	{
		ropeJoint.connectedBody.isKinematic = false;
		ropeJoint.connectedBody.useGravity = true;
		ropeJoint.connectedBody.GetComponent<Collider>().enabled = true;
		// With the rope collider disabled, LateUpdate draws the rope straight, since it bends only
		// at a collision point while col is enabled.
		col.enabled = false;
	}
	
	public void Reset()
	{
		guyDropped = false;
		checkingForStoppage = false;
		ToggleDroppable(false);
		transform.localPosition = startingPos;
		transform.localRotation = startingRot;
	}
	
	void OnDragOver()
	{
		if(!guyDropped)
		{
			PushOff();
		}
	}
	
	public void ToggleDroppable(bool droppable)
	{
		for ( int i = 0; i < rigidbodies.Count; i++)
		{
			rigidbodies[i].isKinematic = !droppable;
		}
	}
	
	public void PushOff()
	{
		GetComponent<Animator>().enabled = false;
		
		hintArrow.SetActive(false);
		showHintTask.Stop();
		
		ToggleDroppable(true);
		pushingPointRigidbody.AddForce(pushPower * transform.forward);
		// The torque differs on every push: x falls in -90..90, y in 5..25 and z in 5..15.
		pushingPointRigidbody.AddTorque(new Vector3(Random.Range(-90f, 90f), Random.Range(5f, 25f), Random.Range(5f, 15f)));
		guyDropped = true;

		AudioManager.instance.PlaySFXClip(pushSounds[Random.Range(0,pushSounds.Length)]);

		//breaks objects
		if(badCheststrap)
		{
			// Each configured defect fires on a 0.6 delay, so the failure follows the push instead
			// of coinciding with it.
			Task.DeferredCall(0.6f, ToggleBadChestStrapObjects);
		}
		if(badHarness)
		{
			Task.DeferredCall(0.6f, ToggleDamagedHarnessObjects);
		}
		if(badAnchorPoint)
		{
			Task.DeferredCall(0.6f, BreakAnchorPoint);
		}
	}

	public bool CheckStopped()
	{
		currentVelocity = 0f;
		for( int i = 0; i < rigidbodies.Count; i++)
		{
			currentVelocity += rigidbodies[i].velocity.magnitude;
		}
		// Mean speed of the bodies. For speeds 0.2, 0.4 and 0.6 the mean is 0.4, which is not
		// below 0.4, so the figure still counts as moving.
		currentVelocity = currentVelocity / rigidbodies.Count;
		if( currentVelocity < 0.4f && checkingForStoppage )
		{
			return true;
		}
		return false;
	}
	
	public void ToggleDamagedHarnessObjects()
	{
		for( int i = 0; i < damagedHarnessObjects.Length; i++)
		{
			damagedHarnessObjects[i].SetActive(false);
		}
		
		
	}

	public void ToggleBadChestStrapObjects()
	{
		for( int i = 0; i < badChestStrapObjects.Length; i++)
		{
			badChestStrapObjects[i].SetActive(false);
		}
		upperPushPoint.AddForce(1000f*transform.forward);
	}
	
	public void SetRopeStuff(float breakForce, float length)
	{
	}
	
	
	
	//DRAW a line from his back to the different anchor points
	void LateUpdate(){
		if( ropeJoint == null ) {
			line.enabled = false;
			return;
		}

		Vector3 startPos = ropeJoint.transform.position;
		Vector3 endPos = ropeJoint.connectedBody.transform.position;

		UpdateCollider(startPos, endPos);

		// Point 0 is the harness end and point 2 the anchor. Point 1 is the bend, set to the
		// collision point or else to the start so that the rope renders straight.
		line.SetPosition(0, startPos);
		line.SetPosition(2, endPos);

		
		if(col.enabled && col.GetComponent<RopeCollider>().isColliding )
		{
			line.SetPosition(1, col.GetComponent<RopeCollider>().collisionPoint);
		}
		else
		{
			line.SetPosition(1, ropeJoint.transform.position);
		}
		line.enabled = true;
    }

	void UpdateCollider(Vector3 startPos, Vector3 endPos)
	{
		float rayDist = Vector3.Distance(startPos, endPos);
		col.size = new Vector3(rayDist, 0.1f, 0.1f);
		Vector3 newPos = (startPos + endPos)/2f;
		col.transform.position = newPos;
		
		//make line between ray and lifelines
		float slope = Mathf.Abs(startPos.y - endPos.y)/Mathf.Abs(startPos.x - endPos.x);

		// slope holds |dy|/|dx| and is negated when one end is lower and to the right of the
		// other, which gives the signed dy/dx. Start (0,0) with end (2,2) gives 45 degrees, and
		// start (2,0) with end (0,2) gives -45. Equal x gives an infinite slope and 90 degrees.
		if( (startPos.y < endPos.y && startPos.x > endPos.x) || (endPos.y < startPos.y && endPos.x > startPos.x) )
		{
			slope *= -1;
		}
		
		float angleOfRay = Mathf.Rad2Deg*Mathf.Atan(slope);
		col.transform.rotation = Quaternion.Euler(new Vector3(0f, 0f, angleOfRay));
		
		
	}

	public void SetFeetHit() {
		InjuryController.SetFeetHit();
	}
	
	public void SetBodyHit() {
		InjuryController.SetBodyHit();
	}
}
