/*
 * Builds a physics rope from this object to target on Awake and draws it every frame. BuildRope
 * spaces a chain of child GameObjects, each with a Rigidbody, SphereCollider and CharacterJoint,
 * between the two ends, linking each joint to the one before and the target to the last.
 * LateUpdate then feeds the end points and joint positions into the LineRenderer. DestroyRope
 * clears the flag and arrays so the line is hidden.
 */
using UnityEngine;

[RequireComponent (typeof (Rigidbody))]
[RequireComponent (typeof (LineRenderer))]

public class RopeScript : MonoBehaviour {

	public Transform target;
	private Vector3[] segmentPos;
	private GameObject[] joints;
	private LineRenderer line;
	private int segments;
	/// <summary>
	/// Set only after a full build; while it is false, LateUpdate hides the line.
	/// </summary>
	private bool rope = false;

	public float resolution = 0.5f;
	public float length = 1f;
	public float ropeDrag = 0.1f;
	public float ropeMass = 0.1f;
	public float ropeColRadius = 0.5f;
	public Vector3 swingAxis = new Vector3(1f,1f,1f);
	public float lowTwistLimit = -100;
	public float highTwistLimit = 100;
	public float swing1Limit = 20;

	// Use this for initialization
	void Awake () {

		BuildRope();

	}

	// Update is called once per frame
	void Update () {

	}

	void LateUpdate(){

		if (rope){

			for (int i = 0; i < segments; i++){
				// Vertex 0 uses this transform because joints[0] is never created, and the last
				// vertex follows target.
				if (i == 0){
					line.SetPosition(i,transform.position);
				} else if (i == segments - 1){
					line.SetPosition(i,target.transform.position);
				} else {
					line.SetPosition(i,joints[i].transform.position);
				}
			}

			line.enabled = true;

		} else {

			line.enabled = false;

		}
	}

	void BuildRope(){

		line = gameObject.GetComponent<LineRenderer>();
		// The point count is length times resolution, truncated; for example, length 10 and
		// resolution 0.5 give 5 points. At least two are needed, since the last index and the
		// divisor below are both segments - 1.
		segments = (int)(length * resolution);
		line.SetVertexCount (segments);

		segmentPos = new Vector3[segments];
		joints = new GameObject[segments];

		segmentPos [0] = transform.position;
		segmentPos [segments - 1] = target.position;

		int j = segments - 1;
		Vector3 totalLength = target.position - transform.position;

		// The height component is replaced by length, so the chain spans the horizontal offset to
		// target while spreading over length units on y. With length 10 and 5 points, diff.y is 10
		// / 4 = 2.5.
		totalLength = new Vector3 (totalLength.x, length, totalLength.z);

		Vector3 diff = totalLength / j;

		Debug.Log (diff.ToString ());

		// Starts at 1 so that joint n can link back to joint n-1; the last point lands at this
		// position plus totalLength.
		for (int i = 1; i < segments; i++) {

			Vector3 pos = (diff * i) + transform.position;
			segmentPos[i] = pos;

			AddJointPhysics(i);


		}

		// The target gets its own joint, hanging from the last chain link, with the same limits as
		// the links.
		CharacterJoint cTarg = target.gameObject.AddComponent<CharacterJoint>();
		cTarg.connectedBody = joints[joints.Length - 1].transform.GetComponent<Rigidbody>();

		cTarg.swingAxis = swingAxis;
		// SoftJointLimit is a struct, so each limit is read, changed and assigned back; changing
		// only the copy would have no effect.
		SoftJointLimit lowTwistLimitTarg = cTarg.lowTwistLimit;
		lowTwistLimitTarg.limit = lowTwistLimit;
		cTarg.lowTwistLimit = lowTwistLimitTarg;

		SoftJointLimit highTwistLimitTarg = cTarg.highTwistLimit;
		highTwistLimitTarg.limit = highTwistLimit;
		cTarg.highTwistLimit = highTwistLimitTarg;

		SoftJointLimit swing1LimitTarg = cTarg.swing1Limit;
		swing1LimitTarg.limit = swing1Limit;
		cTarg.swing1Limit = swing1LimitTarg;

		rope = true;

	}

	/// <summary>
	/// Creates joint n as a child of this object at its precomputed position, sized and weighted
	/// from the public rope settings.
	/// </summary>
	void AddJointPhysics(int n){

		joints [n] = new GameObject ("Joint_" + n);

		joints [n].transform.parent = transform;

		Rigidbody rb = joints [n].AddComponent<Rigidbody> ();

		SphereCollider col = joints [n].AddComponent<SphereCollider> ();

		CharacterJoint cJoint = joints [n].AddComponent<CharacterJoint> ();
		cJoint.swingAxis = swingAxis;
		SoftJointLimit lowTwistLimit = cJoint.lowTwistLimit;
		lowTwistLimit.limit = this.lowTwistLimit;
		cJoint.lowTwistLimit = lowTwistLimit;

		SoftJointLimit highTwistLimit = cJoint.highTwistLimit;
		highTwistLimit.limit = this.highTwistLimit;
		cJoint.highTwistLimit = highTwistLimit;

		SoftJointLimit swing1Limit = cJoint.swing1Limit;
		swing1Limit.limit = this.swing1Limit;
		cJoint.swing1Limit = swing1Limit;

		joints [n].transform.position = segmentPos [n];

		rb.drag = ropeDrag;
		rb.mass = ropeMass;
		col.radius = ropeColRadius;

		// The first link hangs from this object's own Rigidbody, which RequireComponent
		// guarantees.
		if (n == 1) {
			cJoint.connectedBody = transform.GetComponent<Rigidbody>();
		} else {
			cJoint.connectedBody = joints[n-1].GetComponent<Rigidbody>();
		}

	}

	void DestroyRope(){

		// Clearing rope first makes LateUpdate disable the line instead of reading the arrays
		// emptied below.
		rope = false;

		for (int i = 0; i < joints.Length - 1; i++){

			Destroy (joints[i]);

		}

		segmentPos = new Vector3[0];
		joints = new GameObject[0];
		segments = 0;

	}

}
