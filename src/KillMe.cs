using UnityEngine;

/// <summary>
/// Just put this on anything you need to destroy via an NGUI event.
/// </summary>

public class KillMe : MonoBehaviour {

	/// <summary>
	/// Removed at once rather than at the end of the frame.
	/// </summary>
	public void Kill(){
		DestroyImmediate (gameObject);
	}
}
