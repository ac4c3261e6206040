using System;
using UnityEngine;

/// <summary>
/// Tweens played together, edited in the inspector.
/// </summary>
[Serializable]
public class TweenGroup
{
	public UITweener[] tweens = new UITweener[0];

	public void Play()
	{
		for (int i = 0; i < tweens.Length; i++)
		{
			tweens[i].PlayForward_FromBeginning();
		}
	}

	public UITweener[] Tweens()
	{
		return tweens;
	}

	/// <summary>
	/// The longest delay plus duration, so a wait of this long sees every tween finish.
	/// </summary>
	public float LongestTween
	{
		get
		{
			float longest = 0f;
			for (int i = 0; i < tweens.Length; i++)
			{
				longest = Mathf.Max(longest, tweens[i].delay + tweens[i].duration);
			}
			return longest;
		}
	}
}
