using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A clickable anchor point on a bridge prefab. SelectAnchorPointController sets onClick.
/// </summary>
public class AnchorPoint : MonoBehaviour
{
	public AnchorPointType type;
	public List<AnchorageDevice> deviceChoices = new List<AnchorageDevice>();
	public Feedback.Goodness goodness;
	public ClickDelegate onClick;
	public bool selected = false;

	void OnClick()
	{
		onClick(this.gameObject);
		selected = true;
	}

	public Feedback.Goodness GetGoodness()
	{
		return goodness;
	}

	public void Deselect()
	{
		selected = false;
	}

	public void ToggleCollider(bool on)
	{
		GetComponent<Collider>().enabled = on;
	}
}
