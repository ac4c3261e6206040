using UnityEngine;

public class RotateWithCamera : MonoBehaviour {
	
	private Camera m_Camera;

	// Use this for initialization
	void Start () {
		// Looks the camera up by its exact object name, once at start.
		m_Camera = GameObject.Find("3D Camera").GetComponent<Camera>();
	}
	
	// Update is called once per frame
	void Update () {
	
		// Copies the camera's rotation every frame, so the object always faces the same way as the
		// camera.
		transform.rotation = m_Camera.transform.rotation;
		
	}
}
