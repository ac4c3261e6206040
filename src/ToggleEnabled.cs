using UnityEngine;

/// <summary>
/// Switches the button on its object on and off.
/// </summary>
public class ToggleEnabled : MonoBehaviour
{
	public void Enable()
	{
		GetComponent<UIButton>().isEnabled = true;
	}

	public void Disable()
	{
		GetComponent<UIButton>().isEnabled = false;
	}
}
