/*
 * Runs the fall protection game as a sequence of GameStep objects, with a background swap,
 * transition panel and camera move for each step. The three start methods reset the static mode,
 * loop, streak and strike values and start the current step. EndCurrentStep runs the step's end
 * events and then either advances through gameSteps, wrapping to the first, or detours to the
 * lifeline inspection step when a lifeline anchor was chosen. Scoring helpers pass points and
 * counters to basicController. Badge and sign-up prompts depend on PlayerPrefs flags and the
 * WebComms login state.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Calnoro.Net;
using Calnoro;

public class FallProtectionController : MonoBehaviour
{
	public BasicController basicController;

	public CameraController cameraController;

	public SwapTexture bgSwapTexture;

	public TransitionPanel transitionPanelController;

	public GameStep possibleLifeLineInspection;
	public Texture lifelineIntroTrasitionPanel;

	public List<GameStep> gameSteps = new List<GameStep>();
	public GameStep currentStepObj;

	public int currentStep = 0;
	public bool returnFromLifeLineStep = false;

	public Texture introTransitionPanel;
	public Color introColorFront;
	public Color introColorBack;

	public Texture returnToMenuTransitionPanel;
	public Color returnColorFront;
	public Color returnColorBack;

	public int startingStep = 0;

	public Feedback feedback;

	public int pointsPerGoodDecision;
	public int pointsPerBadDecision;
	public int pointsPerOKDecision;
	public int pointsForSafe;
	public int pointsForFail;

    /// <summary>
    /// These are static, so they survive the scene reload in ReplayButton_OnClick, while instance
    /// fields such as showedSignupNaggerThisLevel start over.
    /// </summary>
    public static GameMode currentGameMode;
    public static int currentLoop = 0;
    public static int currentStreak = 0;
    public static int currentStrikes = 0;

    public int streakNeededToWin_Expert;
    public int streamNeededToWin_Heroic;


	public GameObject scoreBar_Basic;
	public ScoreBar scoreBar_Expert;
	public ScoreBar scoreBar_Heroic;

	public ToggleEnabled expertModeButton;
	public ToggleEnabled heroicModeButton;

	public SkillArcadeUIManager skillArcadeUI;


	public string bronzeBadgeTitle;
	public string bronzeBadgeDesc;
	public Texture2D bronzeBadgeSprite;
	public bool shouldShowBronzeBadge;
    public bool shouldShowNagger;
    private bool showedSignupNaggerThisLevel;

    public FaderPanel fader;
	private bool firstStart = true;
	void Start()
	{
		fader.SetToBlack();
		Task.DeferredCall(0.5f, ()=>{fader.FadeIn(0.3f);});
		// A stored 0 silences the listener and sets DataSaver.muted to true. Any other stored
		// value is used directly as the volume.
		if(PlayerPrefs.HasKey("Muted"))
		{
			int mute = PlayerPrefs.GetInt("Muted");
			AudioListener.volume = mute;
			DataSaver.muted = mute == 0;
			Debug.Log("{Controller} Muted: " + DataSaver.muted);
		}
        currentStep = startingStep;
        // currentStepObj has to be set here because EndCurrentStep and autoStepCoroutine read it
        // before any step has advanced.
        currentStepObj = gameSteps[currentStep];

        cameraController.MoveCameraToStep(gameSteps[currentStep]);

		ResetButtonStates();

		HHBEDataSchema.gameInMainMenu = true;
	}

	
	void Update()	
	{
        if (skillArcadeUI.gameShouldUpdateUnlockStates)
        {
			//we should reset mode button states
            skillArcadeUI.gameShouldUpdateUnlockStates = false;
			ResetButtonStates();
        }
		// Holding left Alt and C together clears every saved PlayerPref, including the badges and
		// the mute setting.
		if(Input.GetKey(KeyCode.LeftAlt) && Input.GetKey(KeyCode.C)) PlayerPrefs.DeleteAll();
	}

	private void ResetButtonStates() 
	{
		// Both mode buttons start disabled. Each is enabled only when the previous badge is earned
		// and the user is logged in: Expert needs the Basic badge and Heroic needs the Expert
		// badge.
		expertModeButton.Disable();
		heroicModeButton.Disable();
		if( PlayerPrefs.GetInt("EarnedBasicBadge", 0) == 1 && WebComms.LoggedIn() ) expertModeButton.Enable();
		if( PlayerPrefs.GetInt("EarnedExpertBadge", 0) == 1 && WebComms.LoggedIn() ) heroicModeButton.Enable();
		
		
	}

	/// <summary>
	/// The three start methods differ only in the mode they store and the score bar they show. Each
	/// one begins at currentStep, not at startingStep.
	/// </summary>
	public void StartGame()
	{
        currentGameMode = GameMode.Basic;
        currentLoop = 0;
        currentStreak = 0;
        currentStrikes = 0;
		transitionPanelController.ShowPanel(introTransitionPanel, introColorBack, introColorFront);
		StartStep(currentStep);

		scoreBar_Basic.SetActive(true);
		scoreBar_Expert.gameObject.SetActive(false);
		scoreBar_Heroic.gameObject.SetActive(false);

        skillArcadeUI.HideMainButton();

		HHBEDataSchema.gameInMainMenu = false;
	}

    public void StartExpertGame()
    {
        currentGameMode = GameMode.Expert;
        currentLoop = 0;
        currentStreak = 0;
        currentStrikes = 0;
        transitionPanelController.ShowPanel(introTransitionPanel, introColorBack, introColorFront);
        StartStep(currentStep);

		scoreBar_Basic.SetActive(false);
		scoreBar_Expert.gameObject.SetActive(true);
		scoreBar_Heroic.gameObject.SetActive(false);

        skillArcadeUI.HideMainButton();

        HHBEDataSchema.gameInMainMenu = false;
    }

    public void StartHeroicGame()
    {
        currentGameMode = GameMode.Heroic;
        currentLoop = 0;
        currentStreak = 0;
        currentStrikes = 0;
        transitionPanelController.ShowPanel(introTransitionPanel, introColorBack, introColorFront);
        StartStep(currentStep);

		scoreBar_Basic.SetActive(false);
		scoreBar_Expert.gameObject.SetActive(false);
		scoreBar_Heroic.gameObject.SetActive(true);

        skillArcadeUI.HideMainButton();
        HHBEDataSchema.gameInMainMenu = false;
    }

    private void StartStep(int stepNum)
    {
        if(!gameSteps[stepNum].dontSwapBG) bgSwapTexture.SwapTexures(gameSteps[stepNum].bgTexture);


        // Start events run after a 1 second deferral. An auto-advancing step starts
        // autoStepCoroutine at the same moment, and that coroutine ends the step after the step's
        // own wait.
        float del = 1f;
		Task.DeferredCall(del, gameSteps[stepNum].ExecuteStartEvents);
		if (gameSteps[stepNum].autoAdvance)
		{
			Task.DeferredCall(del,()=>{StartCoroutine(autoStepCoroutine());});
		}
    }

	/// <summary>
	/// Works like the index overload but takes a step that is not in gameSteps, such as the
	/// lifeline inspection step.
	/// </summary>
	private void StartStep(GameStep step)
	{
		if(!step.dontSwapBG) bgSwapTexture.SwapTexures(step.bgTexture);
		
		
		float del = 1f;
		Task.DeferredCall(del, step.ExecuteStartEvents);
		if (step.autoAdvance)
		{
			Task.DeferredCall(del,()=>{StartCoroutine(autoStepCoroutine());});
		}
	}

    public void EndCurrentStep()
    {
        Task.DeferredCall(currentStepObj.endEventsDelay, currentStepObj.ExecuteEndEvents);
        // The anchor type matters only after SelectAnchorPoint. The four lifeline types divert to
        // the inspection step, and every other type advances normally.
        if (currentStepObj.stepName == "SelectAnchorPoint" )
        {
            if(GameStateData.instance.selectedAnchorPointType == AnchorPointType.AtGradeHorizontalLifeline || 
                    GameStateData.instance.selectedAnchorPointType == AnchorPointType.ElevatedHorizontalLifeline ||
                        GameStateData.instance.selectedAnchorPointType == AnchorPointType.ConcreteAnchorLifeline ||
                            		    GameStateData.instance.selectedAnchorPointType == AnchorPointType.SaggyLifeLine)
            {
                GoToLifelineStep();
                
            }
            else
            {
                
                AdvanceStep();
            }
            
        }
        else
        {
            
            AdvanceStep();
        }
    }
    
    private void AdvanceStep()
    {
        basicController.PauseTimeDontChangeScale();
        if (currentStepObj.transitionOutTexture != null)
        {
            transitionPanelController.ShowPanel(currentStepObj.transitionOutTexture, currentStepObj.transitionBackColor, currentStepObj.transitionFrontColor);
        }
        
        // Wraps to the first step after the last one. With 5 steps, step 4 advances to 0.
        currentStep++;
        if(currentStep >= gameSteps.Count) { currentStep = 0; }
        currentStepObj = gameSteps[currentStep];
        // The camera move is deferred by 0.5 and reads currentStepObj when it runs, by which time
        // it already holds the new step.
        Task.DeferredCall(0.5f, ()=>{cameraController.MoveCameraToStep(currentStepObj);});
        StartStep(currentStep);
    }

    /// <summary>
    /// currentStep is left unchanged, so the next AdvanceStep after the inspection continues from
    /// the step after SelectAnchorPoint. The lifeline intro panel appears only when the current
    /// step has an out-transition texture.
    /// </summary>
    private void GoToLifelineStep()
    {
        basicController.PauseTimeDontChangeScale();
        if (currentStepObj.transitionOutTexture != null)
        {
            transitionPanelController.ShowPanel(lifelineIntroTrasitionPanel, currentStepObj.transitionBackColor, currentStepObj.transitionFrontColor);
        }
        currentStepObj = possibleLifeLineInspection;
        Task.DeferredCall(0.5f, ()=>{cameraController.MoveCameraToStep(possibleLifeLineInspection);});
        StartStep(possibleLifeLineInspection);
    }


	public void PlayReturnToMenuTransition()
	{

		transitionPanelController.ShowPanel(returnToMenuTransitionPanel, returnColorBack, returnColorFront);
	}

    public void AddToStreak()
    {
		// Any mode other than Expert, Basic included, updates the Heroic score bar.
		if( currentGameMode == GameMode.Expert )
			scoreBar_Expert.AddToStreak( currentStreak );
		else
			scoreBar_Heroic.AddToStreak(currentStreak);
    }

	public void AddToStrike()
	{
		if( currentGameMode == GameMode.Expert )
			scoreBar_Expert.AddToStrike(currentStrikes);
		else
			scoreBar_Heroic.AddToStrike(currentStrikes);
	}

	public void EarnBasicBadge()
	{
		// The first earn records the badge and, for a logged-out user, queues the bronze badge
		// popup. Later earns by a logged-out user queue the sign-up nag instead.
		if( PlayerPrefs.GetInt("EarnedBasicBadge", 0) != 1)
		{
			PlayerPrefs.SetInt("EarnedBasicBadge", 1);
			if(!WebComms.LoggedIn()) {
                shouldShowBronzeBadge = true;
            }
		}
		else
		{
			if (!WebComms.LoggedIn())
			{
				shouldShowNagger = true;
			}
		}
	}

	public void ShowBasicModeBadge()
	{
		Debug.Log("ShowBasicModeBadge(): " + shouldShowBronzeBadge);
		if( shouldShowBronzeBadge )
		{
			shouldShowBronzeBadge = false;
			skillArcadeUI.ShowBadge(bronzeBadgeTitle, bronzeBadgeDesc, bronzeBadgeSprite);
            // Marking the nag as shown means ReplayButton_OnClick will not also nag in the same
            // level after the badge popup.
            showedSignupNaggerThisLevel = true;
		}
	}

	public void Win()
	{
		// Expert gets the 95% text, and every other mode gets the 100% text.
		string message = currentGameMode == GameMode.Expert ? "Win and maintain a Safety Rating of 95% or better to earn your Expert Safety badge and unlock Heroic mode!" : "Win and maintain a Safety Rating of 100% to earn your Harness Hero badge!";

        basicController.GameOver("YOU WON!", message);
        basicController.EndGame();
	}

	public void Lose()
	{
		string message = currentGameMode == GameMode.Expert ? "Win and maintain a Safety Rating of 95% or better to earn your Expert Safety badge and unlock Heroic mode!" : "Win and maintain a Safety Rating of 100% to earn your Harness Hero badge!";

        basicController.GameOver("YOU STRUCK OUT!", message);
        basicController.EndGame();
	}

	IEnumerator autoStepCoroutine()
	{
		// The wait length comes from currentStepObj as it is when the coroutine starts, one second
		// after StartStep.
		yield return new WaitForSeconds(currentStepObj.autoAdvanceWaitTime);
		EndCurrentStep();
	}

	public void ShowFeedback(string text, Feedback.Goodness goodness)
	{
		feedback.Show(text, goodness);
	}
	
	public void ReplayButton_OnClick() 
	{
        // A logged-out user flagged for nagging sees the sign-up prompt once per level in place of
        // a replay. Pressing replay again reloads the scene.
        if (shouldShowNagger && !showedSignupNaggerThisLevel && !WebComms.LoggedIn())
        {
            showedSignupNaggerThisLevel = true;
            skillArcadeUI.NagUserToSignUp();
            return;
        }

        fader.FadeToBlack(0.5f);
		// The time scale is restored before the reload, and the load is deferred by 0.6 so the 0.5
		// fade to black finishes first.
		Time.timeScale = 1f;
		Task.DeferredCall(0.6f, ()=>{UnityEngine.SceneManagement.SceneManager.LoadScene("FallProtection");});
    }

    public void AddGoodPoints()
    {
        // Good and OK decisions both count toward correctChoicesMade, while AddBadPoints raises
        // only the total.
        basicController.AddPoints(pointsPerGoodDecision);
        basicController.correctChoicesMade++;
        basicController.totalNumberOfCoices++;
    }

    public void AddOKPoints()
    {
        basicController.AddPoints(pointsPerOKDecision);
        basicController.correctChoicesMade++;
        basicController.totalNumberOfCoices++;
    }

    public void AddBadPoints()
    {
        basicController.AddPoints(pointsPerBadDecision);
        basicController.totalNumberOfCoices++;
    }

    public void AddSafePoints()
    {
        // Safe and failed falls both raise numberOfFalls; only the points they give differ.
        basicController.AddPoints(pointsForSafe);
        basicController.numberOfFalls++;
    }

    public void AddFailPoints()
    {
        basicController.AddPoints(pointsForFail);
        basicController.numberOfFalls++;
    }
}

/// <summary>
/// Bundles a failure reason with its title, explanation and correction text, and is marked
/// Serializable so Unity can store it as a field.
/// </summary>
[System.Serializable]
public struct FailureState
{
	public FailureReason reason;
	public string title;
	public string explanatoryText;
	public string correctionDetail;

    public FailureState(FailureReason _reason, string _title, string _explanatoryText, string _correctionDetail)
    {
        reason = _reason;
        title = _title;
        explanatoryText = _explanatoryText;
        correctionDetail = _correctionDetail;
    }
}
