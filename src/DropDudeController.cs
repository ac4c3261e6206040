/*
 * Plays out and scores one fall. StartStep hides the OK button, gets from GameStateData whether
 * the chosen gear keeps the worker safe, resets the dude and arms a flag; Update then polls until
 * he has dropped and stopped, and runs EndFall once. EndFall shows the top failure's text and adds
 * safe or fail points. Basic mode then ends the game; the other modes count a streak or a strike,
 * and then win, lose at three strikes, or bring the OK button back for the next loop.
 */
using UnityEngine;

/// <summary>
/// The drop step: plays the chosen gear out on the worker, then scores the fall once he comes to
/// rest and ends the round or counts it toward the streak.
/// </summary>
public class DropDudeController : MonoBehaviour
{
	public DropDude dude;
	public FallProtectionController game;
	public bool workerIsSafe;
	public UITweener okButtonTween;
	private bool waitingForFall;

	void Start()
	{
		game = GameObject.Find("FallProtectionController").GetComponent<FallProtectionController>();
	}

	public void StartStep()
	{
		okButtonTween.PlayReverse();
		GameStateData.instance.GetFailureState();
		workerIsSafe = GameStateData.instance.SetDropDudeStats(dude);
		dude.Reset();
		waitingForFall = true;
	}

	void Update()
	{
		if (waitingForFall && dude.guyDropped && dude.CheckStopped())
		{
			waitingForFall = false;
			EndFall();
		}
	}

	void EndFall()
	{
		FailureState topFailure = GameStateData.instance.failureStates[0];
		game.ShowFeedback(topFailure.explanatoryText, workerIsSafe ? Feedback.Goodness.Good : Feedback.Goodness.Bad);
		if (workerIsSafe)
		{
			game.AddSafePoints();
		}
		else
		{
			game.AddFailPoints();
		}

		if (FallProtectionController.currentGameMode == GameMode.Basic)
		{
			game.basicController.GameOver(topFailure.title, topFailure.correctionDetail);
			game.basicController.EndGame();
			if (GameStateData.success)
			{
				game.EarnBasicBadge();
				game.ShowBasicModeBadge();
			}
			return;
		}

		FallProtectionController.currentLoop++;
		if (workerIsSafe)
		{
			FallProtectionController.currentStreak++;
			game.AddToStreak();
		}
		else
		{
			FallProtectionController.currentStrikes++;
			game.AddToStrike();
		}

		bool expert = FallProtectionController.currentGameMode == GameMode.Expert;
		// Basic has already returned, so any mode other than Expert takes the Heroic streak target
		// here.
		int streakToWin = expert ? game.streakNeededToWin_Expert : game.streamNeededToWin_Heroic;
		if (FallProtectionController.currentStreak >= streakToWin)
		{
			if (expert && game.basicController.safetyFactor >= 0.95f)
			{
				PlayerPrefs.SetInt("EarnedExpertBadge", 1);
			}
			game.Win();
		}
		else if (FallProtectionController.currentStrikes >= 3)
		{
			game.Lose();
		}
		else
		{
			okButtonTween.PlayForward();
		}
	}
}
