/*
 * Helpers for NGUI tweens and random order. The tween helpers snap a tween to its start value
 * before playing it, and the shuffles reorder a list in place or a grid's children.
 */
using System.Collections.Generic;
using UnityEngine;

public static class Extensions
{
	public static void PlayForward_FromBeginning(this UITweener tween)
	{
		tween.tweenFactor = 0f;
		tween.Sample(0f, false);
		tween.PlayForward();
	}

	public static void PlayReverse_FromBeginning(this UITweener tween)
	{
		tween.tweenFactor = 1f;
		tween.Sample(1f, false);
		tween.PlayReverse();
	}

	/// <summary>
	/// Fisher-Yates shuffle in place.
	/// </summary>
	public static void Shuffle<T>(this List<T> list)
	{
		// Each pass swaps slot n with a random slot from 0 to n. The int Range excludes its max,
		// hence n + 1. A list of 0 or 1 items is left as it is.
		for (int n = list.Count - 1; n > 0; n--)
		{
			int k = Random.Range(0, n + 1);
			T value = list[k];
			list[k] = list[n];
			list[n] = value;
		}
	}

	/// <summary>
	/// Shuffles the order of the grid's children.
	/// </summary>
	public static void Shuffle(this UIGrid grid)
	{
		List<Transform> children = new List<Transform>();
		foreach (Transform child in grid.transform)
		{
			children.Add(child);
		}
		children.Shuffle();
		for (int i = 0; i < children.Count; i++)
		{
			children[i].SetSiblingIndex(i);
		}
	}
}
