using UnityEngine;

/// <summary>
/// Puts the 3D camera at each step's pose.
/// </summary>
[RequireComponent(typeof(Camera))]
public class CameraController : MonoBehaviour
{
	public void MoveCameraToStep(GameStep step)
	{
		transform.position = step.cameraPosition;
		transform.rotation = Quaternion.Euler(step.cameraRotation);
		GetComponent<Camera>().fieldOfView = step.cameraFov;
	}
}
