/*
 * A tutorial step stored as a ScriptableObject asset. EnterStep applies the step's settings to the
 * tutorial screen, the input manager and the current game: text popup, input blockers, pawn and
 * torii highlights, hidden pawns, a scripted AI turn and card restrictions. Update is polled
 * repeatedly and raises TutorialStepCompletedTrigger while every dependency verifies; until then
 * it ticks the step jumps. ExitStep records the step's duration, stops dependencies and jumps, and
 * undoes the game-side changes. EnterStep should run before Update so that dependencies and jumps
 * have been initialised.
 */
using UnityEngine;
using System.Collections.Generic;
using LorvaTor;
using UnityEngine.UI;
using System;

namespace LorvaTor.TutorialModule
{
	[Serializable]
	public class TutorialStep : ScriptableObject
	{
		/// <summary>
		/// Raised with no arguments from Update on every call in which all dependencies verify, not
		/// just the first.
		/// </summary>
		public delegate void OnTutorialStepCompleted();

		public bool ShowStepInformation;
		public string TutorialStepName = string.Empty;
		public bool UseText;
		public string TutorialTextToDisplay;
		public bool ShowDependencies;
		public List<TutorialDependency> Dependencies = new List<TutorialDependency>();

		public bool ShowJumpSteps;
		public List<Button> DoNotDeactivateButtons;

		//analytics
		public float StepStartTime;
		public float StepEndTime;
		public float StepTotalTime;
		public string AmplitudeStepID;
		public float AmplitudeStepSequneceNumber;

		//triggers
		public bool TutorialTextpopupFoldout;
		public bool ShowTutorialTextPopup;
		public Vector2 TextBoxPosition;
		public Vector2 TextBoxBounds;
		public Vector2 TextBoxAnchorMin = new Vector2(0.5f, 0f);
		public Vector2 TextBoxAnchorMax = new Vector2(0.5f, 1f);
		public Vector2 TextBoxPivotPoint = new Vector2(0.5f, 0.5f);
		public string TextBoxTitleKey;
		public string TextBoxTextKey;
		public string TextBoxClickText;
		public string TextBoxMiddleTextKey;
		public bool EditPopupLayoutElementValuesFoldout;
		public RectOffset TextPopupLayoutPadding;
		/// <summary>
		/// Forwarded together with TextPopupLayoutPadding to SetVerticalLayoutValues, only when
		/// ShowTutorialTextPopup is set.
		/// </summary>
		public int TextPopupElementSpacing = 100;
		public bool BlockUIInputs;
		public bool BlockInputManager;
		public bool BlockPawnSelection;
		public bool BlockBoardPositionSelection;
		/// <summary>
		/// Defaults to (-1, -1); the value is passed as given to BlockBoardPositionSelection.
		/// </summary>
		public Vector2 OnlyAllowedBoardPosition = Vector2.one * -1;
		public bool HighlightPawn;
		public Vector2 PawnToHighlightPosition;
		public bool OnlyAllowHighlightedPawnToBeSelected;
		public bool HidePawn;
		public Vector2 PawnToHidePosition;
		public bool OnlyAllowOnePawnToBeSelected;
		public Vector2 PositionOfOnlyPawnToBeSelected;
		public bool OnlyAllowOneCardToBeSelected;
		public string CardAllowedToSelect;
		public bool HighlightPlayerHand;
		public EPlayerColor PlayerColorForHighlightCards;
		public bool TriggerOpponentAIPlay;
		public bool ForceOpponentToUseMove;
		public string AIMoveCardUsed;
		public int AIMovePlayerID;
		public Vector2 AIMovePawnPosition;
		public Vector2 AIMoveTargetPosition;
		public bool HighlightToriiPosition;
		public EPlayerColor HighlightedToriiColor;

		[HideInInspector]
		public List<TutorialStepJump> StepJumps = new List<TutorialStepJump>();

		private bool m_ReadyForNextFlowAction = false;

		/// <summary>
		/// Reading true consumes the flag: the getter clears it, so a second read returns false
		/// until the setter raises it again.
		/// </summary>
		public bool ReadyForNextFlowAction
		{
			get
			{
				if (m_ReadyForNextFlowAction)
				{
					m_ReadyForNextFlowAction = false;
					return true;
				}

				return false;
			}

			set { m_ReadyForNextFlowAction = value; }
		}

		public event OnTutorialStepCompleted TutorialStepCompletedTrigger;

		//update all the jumps
		public void Update()
		{
			// TrueForAll on an empty list returns true, so a step with no dependencies raises the
			// trigger on its first Update and never ticks its jumps.
			if(VerifyDependencies())
			{
				if (TutorialStepCompletedTrigger != null)
				{
					TutorialStepCompletedTrigger();
				}
			}
			else
			{
				// Jumps are only ticked while this step's dependencies are unmet; null entries are
				// skipped.
				for (int i = 0; i < StepJumps.Count; i++)
				{
					TutorialStepJump jump = StepJumps[i];
					if (jump != null)
					{
						jump.Update();
					}
				}
			}
		}

		public void EnterStep()
		{
			StepStartTime = Time.time;

			// Replaced with a new empty list on each entry, so any list assigned beforehand is
			// discarded.
			DoNotDeactivateButtons = new List<Button>();
			SetUpDependencies();

			if (ShowTutorialTextPopup)
			{
				LorvaTor.MonoSingleton<LorvaTor.TutorialModule.TutorialManager>.Instance.TutorialScreen.SetTextPopup(
					TextBoxTextKey,
					TextBoxClickText,
					TextBoxAnchorMin,
					TextBoxAnchorMax,
					TextBoxPivotPoint);
				LorvaTor.MonoSingleton<LorvaTor.TutorialModule.TutorialManager>.Instance.TutorialScreen.SetVerticalLayoutValues(TextPopupLayoutPadding, TextPopupElementSpacing);
			}

			if (BlockUIInputs)
			{
				LorvaTor.MonoSingleton<LorvaTor.TutorialModule.TutorialManager>.Instance.TutorialScreen.ShowBlocker();
			}

			// The board-position and pawn blocks are only applied when the input manager is not
			// blocked.
			if (BlockInputManager)
			{
				LorvaTor.MonoSingleton<LorvaTor.InputModule.InputManager>.Instance.ActivateTutorialBlock();
			}
			else
			{
				if (BlockBoardPositionSelection)
				{
					MonoSingleton<GameManager>.Instance.CurrentGame.GameFlow.BlockBoardPositionSelection(OnlyAllowedBoardPosition);
				}

				if (BlockPawnSelection)
				{
					MonoSingleton<GameManager>.Instance.CurrentGame.GameFlow.BlockPawnSelection();
				}
			}

			if (HighlightPawn)
			{
				// If no pawn is returned for the position, neither the highlight nor the forced
				// selection is applied.
				Pawn currentPawn = LorvaTor.MonoSingleton<GameManager>.Instance.CurrentGame.Board.State.GetPawnAtPosition(PawnToHighlightPosition);
				if (currentPawn != null)
				{
					currentPawn.HighlightPawn(true);
				}
				if (currentPawn != null && OnlyAllowHighlightedPawnToBeSelected)
				{
					LorvaTor.MonoSingleton<GameManager>.Instance.CurrentGame.GameFlow.
						SetTutorialForcePawnSelection(currentPawn);
				}
			}

			if (HidePawn)
			{
				Pawn currentPawn = LorvaTor.MonoSingleton<GameManager>.Instance.CurrentGame.Board.State.GetPawnAtPosition(PawnToHidePosition);
				if (currentPawn != null)
					currentPawn.gameObject.SetActive(false);
			}

			if (TriggerOpponentAIPlay)
			{
				Debug.Log("Player ID:" + AIMovePlayerID);
				// The opponent is the first player entry whose agent is an OnitamaAIAgent;
				// AIMovePlayerID is only logged, and the move's ID comes from GetLocalIDWithPlayer
				// instead.
				OnitamaPlayer currentPlayer = MonoSingleton<GameManager>.Instance.CurrentGame.Board.State.Players.Find(p => p.Player.Agent is OnitamaAIAgent).Player;
				OnitamaAIAgent aiAgent = currentPlayer.Agent as OnitamaAIAgent;
				int IDForAIMove = MonoSingleton<GameManager>.Instance.CurrentGame.GameInfo.GetLocalIDWithPlayer(currentPlayer);
				// When ForceOpponentToUseMove is false the agent receives null rather than a move.
				aiAgent.PlayUsingTutorialMove(
					ForceOpponentToUseMove ? new PlayerMove(AIMovePawnPosition, AIMoveCardUsed, AIMoveTargetPosition, IDForAIMove) : null);
			}

			if (HighlightToriiPosition)
			{
				MonoSingleton<GameManager>.Instance.CurrentGame.Board.TutorialHighlightTorii(HighlightedToriiColor);
			}

			if (OnlyAllowOneCardToBeSelected)
			{
				MonoSingleton<GameManager>.Instance.CurrentGame.HUD.TutorialOnlyAllowCardToBeSelected(CardAllowedToSelect);
			}
			if (HighlightPlayerHand)
			{
				LorvaTor.MonoSingleton<GameManager>.Instance.CurrentGame.HUD.HighlightPlayerCards(PlayerColorForHighlightCards);
			}
		}

		public void ExitStep(TutorialStep aNextStep)
		{
			StepEndTime = Time.time;
			// The elapsed time is truncated to milliseconds, e.g. start 1.2 and end 3.45678 give
			// 2256.78, truncated to 2256, so 2.256.
			StepTotalTime = Convert.ToSingle((Math.Truncate((StepEndTime - StepStartTime) * 1000d) / 1000d));

			StopDependencies();

			// The screen is hidden and the input block lifted before the game check, so both
			// happen even when no game is running.
			LorvaTor.MonoSingleton<LorvaTor.TutorialModule.TutorialManager>.Instance.TutorialScreen.HideTutorialScreen();

			LorvaTor.MonoSingleton<LorvaTor.InputModule.InputManager>.Instance.DeactivateTutorialBlock();
			// Pawns, cards and highlights belong to the game: without one there is nothing to restore.
			if (LorvaTor.MonoSingleton<GameManager>.Instance.CurrentGame == null)
			{
				return;
			}
                MonoSingleton<GameManager>.Instance.CurrentGame.GameFlow.UnblockPawnSelection();
                MonoSingleton<GameManager>.Instance.CurrentGame.GameFlow.UnblockBoardPositionSelection();

			// Every pawn of every player is unhighlighted and reactivated, which also restores any
			// pawn hidden by HidePawn.
			foreach (PlayerState playerState in MonoSingleton<GameManager>.Instance.CurrentGame.Board.State.Players)
			{
				foreach(Pawn pawn in playerState.PlayerPawns)
				{
					pawn.RemoveHighlight();
					pawn.gameObject.SetActive(true);
				}
				
			}

			MonoSingleton<GameManager>.Instance.CurrentGame.HUD.RemoveHighlightPlayerCards();
			// Passing null clears the forced pawn selection; the same is done for the card
			// restriction below.
			MonoSingleton<GameManager>.Instance.CurrentGame.GameFlow.SetTutorialForcePawnSelection(null);
			MonoSingleton<GameManager>.Instance.CurrentGame.Board.RemoveTutorialHighlights();
			MonoSingleton<GameManager>.Instance.CurrentGame.HUD.TutorialOnlyAllowCardToBeSelected(null);
		}

		private bool VerifyDependencies()
		{
			return Dependencies.TrueForAll(d => d.Verify());
		}

		/// <summary>
		/// Step dependencies are initialised before the jumps' dependencies; StopDependencies tears
		/// them down in the same order.
		/// </summary>
		private void SetUpDependencies()
		{
			foreach(TutorialDependency dependency in Dependencies)
			{
				dependency.Init();
			}
			foreach(TutorialStepJump jump in StepJumps)
			{
				jump.SetUpDependencies();
			}
		}

		private void StopDependencies()
		{
			foreach (TutorialDependency dependency in Dependencies)
			{
				dependency.Cease();
			}

			foreach(TutorialStepJump jump in StepJumps)
			{
				jump.StopDependencies();
			}
		}
	}
}
