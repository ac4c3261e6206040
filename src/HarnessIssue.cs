using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A clickable defect on an inspection prefab. The controller sets onClick, and it needs a child
/// named "highlight".
/// </summary>
public class HarnessIssue : MonoBehaviour
{
    new Collider collider;
    GameObject highlight;
    public ClickDelegate onClick;
    public bool selected = false;

    public bool restrictButtonDuringTweening = false;
    protected UITweener[] tweensOnButton;

    public float sliderPosition;
    public bool notAnIssue = false;
    /// <summary>
    /// This hides Object.name, so the controller's label shows this field and not the GameObject's
    /// name.
    /// </summary>
    public string name;

    //I-Beam clamp CatchPoint exclusive issues
    public GameObject exclusiveObject;
    /// <summary>
    /// Picking this issue stops the controller from also picking the issue named here.
    /// </summary>
    public HarnessIssue exclusiveIssue;

    public AudioClip selectSound;

    void Awake ()
    {
        //Get the highlight
        collider = this.gameObject.GetComponent<Collider>();
        highlight = this.transform.FindChild("highlight").gameObject;

        SetHightlight(false);

        GetTweens();
    }

	// Use this for initialization
	void Start () {
		
	}

    void OnClick ()
    {
        if (CheckButtonObjectTweening() || onClick == null)
            return;

        // onClick is null after Reset until the controller activates the issue, so such a click
        // is ignored above.
        onClick(this.gameObject);
        selected = true;
        SetHightlight(true);
        AudioManager.instance.PlaySFXClip(selectSound);
    }

    void OnHover (bool isOver)
    {
        if (CheckButtonObjectTweening())
            return;

        // A selected issue stays highlighted even when the cursor leaves it.
        if (selected)
        {
            return;
        }

        SetHightlight(isOver);
    }

    void SetHightlight(bool on)
    {
        highlight.SetActive(on);
    }

    //We can turn off highlight or disable the collider box if we are able to see the harness being highlighted by other issues
    public void ToggleCollider(bool on)
    {
        collider.enabled = on;
    }

    public void Reset ()
    {
        SetHightlight(false);
        collider.enabled = true;
        onClick = null;
        selected = false;
    }

    protected void GetTweens()
    {
        UITweener[] ownTweens = this.GetComponents<UITweener>();
        UITweener[] parentTweens = this.GetComponentsInParent<UITweener>();

        // Gathers the tweens on this object and on its parents, so clicks are blocked while any
        // surrounding UI is animating. GetComponentsInParent also includes this object, so its own
        // tweens appear twice.
        tweensOnButton = new UITweener[ownTweens.Length + parentTweens.Length];
        ownTweens.CopyTo(tweensOnButton, 0);
        parentTweens.CopyTo(tweensOnButton, ownTweens.Length);
    }

    //If any of the button tweens are active => return true else => return false
    protected bool CheckButtonObjectTweening()
    {
        if (restrictButtonDuringTweening == false)
            return false;

        bool isActive = false;

        for (int i = 0; i < tweensOnButton.Length; i++)
        {
            if (tweensOnButton[i].enabled == true)
            {
                isActive = true;
            }
        }

        return isActive;
    }
}
