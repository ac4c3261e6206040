/*
 * Tracks whether this object touches the object named "Cube (1)" and keeps the first contact point
 * of the latest entering collision.
 */
using UnityEngine;

public class RopeCollider : MonoBehaviour {

	public Vector3 collisionPoint;
	public bool isColliding = false;

	void OnCollisionEnter(Collision other){

		if (other.transform.name == "Cube (1)"){

			isColliding = true;
			collisionPoint = other.contacts[0].point;

		}

	}

	void OnCollisionExit(Collision other){


		if (other.transform.name == "Cube (1)"){
			isColliding = false;
		}

	}

}
