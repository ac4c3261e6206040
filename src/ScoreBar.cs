using UnityEngine;

/// <summary>
/// The Expert and Heroic bar: the safe-fall streak and the strikes.
/// </summary>
public class ScoreBar : MonoBehaviour
{
	public UILabel streakLabel;
	public UILabel strikeLabel;

	public void AddToStreak(int count)
	{
		streakLabel.text = count.ToString();
	}

	public void AddToStrike(int count)
	{
		strikeLabel.text = count.ToString();
	}
}
