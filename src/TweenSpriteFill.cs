using UnityEngine;

/// <summary>
/// Tween the sprite's fill amount.
/// </summary>

[RequireComponent(typeof(UISprite))]
[AddComponentMenu("NGUI/Tween/Tween Sprite Fill")]
public class TweenSpriteFill : UITweener
{
	public float from = 0;
	public float to = 0;



	UISprite mSprite; 
	/// <summary>
	/// Tween's current value.
	/// </summary>

	protected override void OnUpdate (float factor, bool isFinished) { if(mSprite==null) mSprite = GetComponent<UISprite>(); mSprite.fillAmount = from * (1f - factor) + to * factor; }

	/// <summary>
	/// Start the tweening operation.
	/// </summary>

	static public TweenSpriteFill Begin (GameObject go, float duration, float from, float to)
	{
		TweenSpriteFill comp = UITweener.Begin<TweenSpriteFill>(go, duration);
		comp.from = from;
		comp.to = to;

		// Zero or negative duration jumps straight to the end value and disables the tween.
		if (duration <= 0f)
		{
			comp.Sample(1f, true);
			comp.enabled = false;
		}
		return comp;
	}
}
