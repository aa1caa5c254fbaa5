/*
 * Runs a tutorial asset as an ordered list of steps, with one current step at a time.
 * StartTutorial enters a step and subscribes MoveToNextStep to that step's completion trigger.
 * Each transition logs an Amplitude step event, exits the old step and enters the next. Completing
 * the last step marks the asset and the saved profile as complete and ends the tutorial through
 * TutorialManager. OnUpdate forwards to the current step.
 */
using I2.Loc;
using LorvaTor;
using LorvaTor.TutorialModule;
using System.Collections.Generic;
using UnityEngine;

public class Tutorial : ScriptableObject
{
    private bool mTutorialIsOngoing;
    public bool TutorialIsOngoing
    {
        get { return mTutorialIsOngoing; }
    }

    /// <summary>
    /// Byte index, which caps the reachable steps at 256.
    /// </summary>
    private byte mCurrentStepIndex;
    public TutorialStep CurrentStep
    {
        get
        {
            // Returns null when the index is past the list, for example when the list is empty.
            if (mCurrentStepIndex >= 0 && mCurrentStepIndex < mTutorialSteps.Count)
            {
                return mTutorialSteps[mCurrentStepIndex];
            }
            return null;
        }
    }
    public byte CurrentStepIndex
    {
        get
        {
            return mCurrentStepIndex;
        }
    }

    public List<TutorialStep> mTutorialSteps = new List<TutorialStep>();
    public List<TutorialDependency> StartTutorialDependencies = new List<TutorialDependency>();

    public LocalSaveGame TutorialGameSetup = new LocalSaveGame();

    public TutorialStep StepBeingEdited;

    public string TutorialID;
    public float m_StartTime;
    public bool IsCompleted;
    public bool ShowTutorialCards;
    /// <summary>
    /// Clears the running flag when the asset is enabled, so no run appears to be in progress from
    /// a previous session.
    /// </summary>
    void OnEnable()
    {
        mTutorialIsOngoing = false;
    }

    public void StartTutorial(byte forceTutorialStartStep = 0)
    {
        // A start step beyond the list falls back to 0; for example, 7 with 5 steps starts at step
        // 0.
        if (forceTutorialStartStep >= mTutorialSteps.Count)
        {
            forceTutorialStartStep = 0;
        }
        IsCompleted = false;
        mCurrentStepIndex = forceTutorialStartStep;
        mTutorialIsOngoing = true;
        BeginCurrentTutorialStep();
    }

    /// <summary>
    /// Passing null as the next step makes the log report "quit", unless IsCompleted is already
    /// set.
    /// </summary>
    public void QuitTutorial()
    {
        EndCurrentTutorialStep(null);
        mTutorialIsOngoing = false;
    }

    public void OnUpdate()
    {
        mTutorialSteps[mCurrentStepIndex].Update();
    }

    void BeginCurrentTutorialStep()
    {
        mTutorialSteps[mCurrentStepIndex].EnterStep();
        // Each step that is entered gets one subscription, and EndCurrentTutorialStep removes it
        // before the step exits.
        mTutorialSteps[mCurrentStepIndex].TutorialStepCompletedTrigger += MoveToNextStep;
        StepBeingEdited = mTutorialSteps[mCurrentStepIndex];

        m_StartTime = Time.time;
    }

    void EndCurrentTutorialStep(TutorialStep aNextStep)
    {
        LogExitStepAmplitudeEvent(mTutorialSteps[mCurrentStepIndex], aNextStep);
        mTutorialSteps[mCurrentStepIndex].TutorialStepCompletedTrigger -= MoveToNextStep;
        mTutorialSteps[mCurrentStepIndex].ExitStep(aNextStep);
    }

    void MoveToNextStep()
    {
        // On the last step the index is not advanced; the tutorial ends and the completion is
        // saved to the profile.
        if (mCurrentStepIndex + 1 == mTutorialSteps.Count)
        {
            IsCompleted = true;
            MonoSingleton<TutorialManager>.Instance.EndTutorial();
            OnitamaApplicationManager.Instance.Configuration.Profile.IsTutorialCompleted = true;
            OnitamaApplicationManager.Instance.SaveGameConfiguration(true);
            return;
        }

        // Logs and exits the current step before the index changes, because both use
        // mCurrentStepIndex.
        EndCurrentTutorialStep(mTutorialSteps[mCurrentStepIndex + 1]);
        mCurrentStepIndex++;
        BeginCurrentTutorialStep();

    }

    void LogExitStepAmplitudeEvent(TutorialStep aCurrentTutorialStep, TutorialStep aNextTutorialStep)
    {
        Dictionary<string, object> loStepEvent = new Dictionary<string, object>();
        loStepEvent.Add("step_id", aCurrentTutorialStep.AmplitudeStepID);
        loStepEvent.Add("step_sequence_number", aCurrentTutorialStep.AmplitudeStepSequneceNumber);
        loStepEvent.Add("step_status", aNextTutorialStep == null && !IsCompleted ? "quit" : "completed");
        loStepEvent.Add("time_on_step", mTutorialSteps[mCurrentStepIndex].StepTotalTime);
        // Reports TRUE if the profile is already marked complete, or if the step being left is the
        // last one.
        loStepEvent.Add("is_tuto_complete", OnitamaApplicationManager.Instance.Configuration.Profile.IsTutorialCompleted ? "TRUE" : mTutorialSteps.Count - 1 == mCurrentStepIndex ? "TRUE" : "FALSE");        

        MonoSingleton<AmplitudeManager>.Instance.LogEvent(EAmplitudeEvent.TUTORIAL_STEP, loStepEvent);
    }
}
