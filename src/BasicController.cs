/*
 * Runs a timed, scored round: Update counts remainingGameTime down while runTime is set and raises
 * timeUp once it reaches zero, while AddPoints, the pause methods and the two countdown coroutines
 * change the shared flags and labels. Pausing, resuming and StartTime all work through the same
 * three values, paused, runTime and Time.timeScale, so anything that sets one of them should keep
 * the other two consistent. GameOver stops the clock and fills in the end screen text. EndGame
 * turns totalScore into a star rating against the three thresholds, publishes success and the
 * score to GameStateData and shows the end screen. The coroutines measure their waits with scaled
 * Time.deltaTime, so they stall while Time.timeScale is zero.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BasicController : MonoBehaviour
{
	private void Start()
	{
		this.totalScore = 0;
		this.scoreLabel.text = "0";
	}

	public void StartGame()
	{
		this.StartTime();
	}

	/// <summary>
	/// Fires the countdown-end events at once, with no visible countdown.
	/// </summary>
	public void StartCountdown()
	{
		EventDelegate.Execute(this.countdownEndEvents);
	}

	/// <summary>
	/// Announces totalGameTime in words, plays the time tweens and waits for the longest of them
	/// before firing the countdown-end events; without usable tweens it fires the events right
	/// away.
	/// </summary>
	private IEnumerator TimeSetup()
	{
		if (this.timeSetupTweens != null && this.timeSetupTweens.Tweens().Length != 0)
		{
			// For totalGameTime 90: minutes = 1 and seconds = FloorToInt(90 - 60) = 30, giving
			// "You have 1 minute and 30 seconds"; for 45, minutes is 0 and the text is only "You
			// have 45 seconds".
			int minutes = Mathf.FloorToInt(this.totalGameTime / 60f);
			int seconds = Mathf.FloorToInt(this.totalGameTime - minutes * 60);
			if (minutes > 0)
			{
				if (seconds == 0)
				{
					this.timeSetup.text = "You have " + minutes + (minutes <= 1 ? " minute" : " minutes");
				}
				else
				{
					this.timeSetup.text = "You have " + minutes + (minutes <= 1 ? " minute" : " minutes") + " and " + seconds + (seconds <= 1 ? " second" : " seconds");
				}
			}
			else
			{
				this.timeSetup.text = "You have " + seconds + (seconds <= 1 ? " second" : " seconds");
			}
			this.timeSetupTweens.Play();
			float timeToWait = this.timeSetupTweens.LongestTween;
			float timeWaited = 0f;
			while (timeWaited < timeToWait)
			{
				yield return null;
				timeWaited += Time.deltaTime;
			}
		}
		EventDelegate.Execute(this.countdownEndEvents);
	}

	private void Update()
	{
		if (this.runTime)
		{
			// The subtraction comes before the check, so the value can end slightly below zero:
			// 0.01 minus a 0.016 frame leaves -0.006.
			this.remainingGameTime -= Time.deltaTime;
			if (this.remainingGameTime <= 0f)
			{
				this.timeUp = true;
				this.runTime = false;
			}
		}
		// Recomputed every frame; the float cast gives a real ratio (7 of 10 correct gives 0.7),
		// and with zero total choices the result is NaN or infinity rather than an exception.
		this.safetyFactor = (float)this.correctChoicesMade / this.totalNumberOfCoices;
	}

	public void AddPoints(int points)
	{
		this.totalScore += points;
		this.scoreLabel.text = this.totalScore.ToString();
	}

	public void GameOver(string endText, string feedback)
	{
		this.gameOver = true;
		this.runTime = false;
		this.endScreenText = endText;
		this.endScreen.SetMainText(endText);
		this.endScreen.SetFeedbackText(feedback);
	}

	public void EndGame()
	{
		int starNumber;
		string mainText;
		// Thresholds are tested from highest to lowest, so they must satisfy three >= two >= one;
		// with 60/40/20, a score of 50 earns two stars and counts as success, while one star
		// counts as failure.
		if (this.totalScore >= this.minScoreRequired_ThreeStars)
		{
			starNumber = 3;
			mainText = "Great Job!";
			GameStateData.success = true;
		}
		else if (this.totalScore >= this.minScoreRequired_TwoStars)
		{
			starNumber = 2;
			mainText = "You passed!";
			GameStateData.success = true;
		}
		else if (this.totalScore >= this.minScoreRequired_OneStar)
		{
			starNumber = 1;
			mainText = "Good try!";
			GameStateData.success = false;
		}
		else
		{
			starNumber = 0;
			mainText = "Try again!";
			GameStateData.success = false;
		}
		this.safetyFactor = (float)this.correctChoicesMade / this.totalNumberOfCoices;
		// A ratio of 0.666 rounds to 67.
		int safetyFactorPercentage = Mathf.RoundToInt(this.safetyFactor * 100f);
		this.endScreen.SetStars(starNumber);
		this.endScreen.SetFallsCount(this.numberOfFalls);
		this.endScreen.SetScoreString(this.totalScore.ToString());
		this.endScreen.SetSafetyFactor(safetyFactorPercentage.ToString());
		this.showedEndScreen = true;
		// All end screen values are set before Show is handed to Task.DeferredCall with zero delay
		// instead of being called directly.
		Task.DeferredCall(0f, this.endScreen.Show);
		GameStateData.totalScore = this.totalScore;
	}

	public void PauseButton_OnClick()
	{
		// Snapshots the state before pausing so that Unpause_OnClick restores exactly that state;
		// pausing while already paused therefore resumes into a paused state.
		this.pauseStateOnPauseButtonPress = this.paused;
		this.runTimeStatOnPauseButtonPress = this.runTime;
		this.timeScaleOnPauseButtonPress = Time.timeScale;
		this.PauseTime();
	}

	public void Unpause_OnClick()
	{
		this.paused = this.pauseStateOnPauseButtonPress;
		this.runTime = this.runTimeStatOnPauseButtonPress;
		Time.timeScale = this.timeScaleOnPauseButtonPress;
	}

	public virtual void PauseTime()
	{
		this.paused = true;
		this.runTime = false;
		Time.timeScale = 0f;
	}

	public virtual void PauseTimeDontChangeScale()
	{
		this.paused = true;
		this.runTime = false;
	}

	public virtual float GetRemainingTimeRatio()
	{
		// Gives 1 at the start and 0.5 halfway (45 of 90); it can dip just below zero because of
		// the overshoot in Update, and a totalGameTime of zero makes it non-finite.
		return this.remainingGameTime / this.totalGameTime;
	}

	public void StartTimerFillUp()
	{
		this.timer.FillBar(this.timerFillAnimLength);
	}

	public virtual void StartTime()
	{
		this.paused = false;
		this.runTime = true;
		Time.timeScale = 1f;
	}

	/// <summary>
	/// Counts down one number per second of scaled time by starting a fresh coroutine for count -
	/// 1: from 3 it shows 3, 2, 1, then "Get Ready...", waits for the longest tween and only then
	/// fires the countdown-end events.
	/// </summary>
	private IEnumerator CountDown(int count)
	{
		float timeWaited = 0f;
		if (count > 0)
		{
			this.countdown.text = count.ToString();
			this.countdownTweens.Play();
			while (timeWaited < 1f)
			{
				yield return null;
				timeWaited += Time.deltaTime;
			}
			base.StartCoroutine(this.CountDown(count - 1));
		}
		else
		{
			this.countdown.text = "Get Ready...";
			this.countdownTweens.Play();
			timeWaited = 0f;
			while (timeWaited < this.countdownTweens.LongestTween)
			{
				yield return null;
				timeWaited += Time.deltaTime;
			}
			if (this.countdownEndEvents != null)
			{
				EventDelegate.Execute(this.countdownEndEvents);
			}
		}
	}

	public UILabel countdown;

	public TweenGroup countdownTweens;

	public int count;

	public List<EventDelegate> countdownEndEvents;

	public UILabel timeSetup;

	public TweenGroup timeSetupTweens;

	public float totalGameTime;

	public float remainingGameTime;

	public bool runTime;

	public bool timeUp;

	public TimeBarController timer;

	public bool paused;

	public bool gameOver;

	private bool pauseStateOnPauseButtonPress;

	private bool runTimeStatOnPauseButtonPress;

	private float timeScaleOnPauseButtonPress;

	public EndScreen endScreen;

	private bool showedEndScreen;

	private string endScreenText;

	public Feedback feedback;

	public float timerFillAnimLength = 3f;

	public UILabel scoreLabel;

	public int totalScore;

	public int minScoreRequired_ThreeStars;

	public int minScoreRequired_TwoStars;

	public int minScoreRequired_OneStar;

	public int numberOfFalls;

	public int totalNumberOfCoices;

	public int correctChoicesMade;

	public float safetyFactor;

	public enum PassingScore
	{
		MIN_FOR_3_STARS,
		MIN_FOR_2_STARS,
		MIN_FOR_1_STAR
	}
}
