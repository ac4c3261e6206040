using UnityEngine;

/// <summary>
/// The title card shown between steps.
/// </summary>
public class TransitionPanel : MonoBehaviour
{
	public UITexture frontTexture;
	public UISprite background;
	public TweenGroup showTweens;

	public void ShowPanel(Texture texture, Color backColor, Color frontColor)
	{
		frontTexture.mainTexture = texture;
		frontTexture.color = frontColor;
		background.color = backColor;
		showTweens.Play();
	}
}
