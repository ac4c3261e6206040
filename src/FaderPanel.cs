/*
 * Fades a black overlay through its TweenAlpha. SetToBlack shows it at once, and the fade methods
 * preset the alpha before replaying the tween forward or in reverse.
 */
using UnityEngine;

public class FaderPanel : MonoBehaviour {

	public TweenAlpha tweenAlpha;
	public UISprite sprite;
	// Use this for initialization
	void Start () {
		tweenAlpha = GetComponent<TweenAlpha>();
		sprite = GetComponentInChildren<UISprite>();
	}

	public void SetToBlack()
	{
		tweenAlpha.value = 1f;
		sprite.color = new Color(0f,0f,0f,1f);
		
	}
	
	public void FadeToBlack(float _duration)
	{
		tweenAlpha.value = 0f;
		fade(true, _duration);
	}
	
	public void FadeIn(float _duration)
	{
		tweenAlpha.value = 1f;
		fade(false, _duration);
	}


	void fade(bool forward, float _duration)
	{
		// The duration is set before each play, so each call runs at its own length.
		tweenAlpha.duration = _duration;
		if( forward ) tweenAlpha.PlayForward_FromBeginning();
		else tweenAlpha.PlayReverse_FromBeginning();
	}
	
}
