/*
 * Disables the sibling ToggleEnabled on a click or an ExecuteDelay call and enables it again after
 * clickDelay seconds.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(ToggleEnabled))]
public class ButtonEnabledDelay : MonoBehaviour
{
	private void Start()
	{
		this.toggleEnabled = base.GetComponent<ToggleEnabled>();
	}

	private void OnClick()
	{
		if (base.gameObject.activeSelf)
		{
			base.StartCoroutine(this.delay());
		}
	}

	private IEnumerator delay()
	{
		this.toggleEnabled.Disable();
		// WaitForSeconds uses scaled time, so with Time.timeScale at zero the control stays
		// disabled until time resumes.
		yield return new WaitForSeconds(this.clickDelay);
		this.toggleEnabled.Enable();
		yield return null;
	}

	public void ExecuteDelay()
	{
		if (base.gameObject.activeSelf)
		{
			base.StartCoroutine(this.delay());
		}
	}

	private ToggleEnabled toggleEnabled;

	[SerializeField]
	private float clickDelay = 0.5f;
}
