using System;
using UnityEngine;

namespace LorvaTor.TutorialModule
{
	/// <summary>
	/// The Click text popup dependency handles a simple click
	/// </summary>
	[Serializable]
	public class ClickTextPopupDependency : TutorialDependency
	{
		/// <summary>
		/// Serialized per step; Initialize resets it to false after reading, so the blocker handler
		/// is hooked at most once per serialized true value.
		/// </summary>
		public bool AllowClickingOnBlocker = false; // if the player needs to click on the blocker
		
		private bool BlockerHandlerInitialized = false;
		
		/// <summary>
		/// Initialize this instance.
		/// </summary>
		protected override void Initialize()
		{
			// Remembers whether the blocker handler was added, because AllowClickingOnBlocker is
			// cleared below and Cease must know what to unsubscribe.
			BlockerHandlerInitialized = false;
			MonoSingleton<TutorialManager>.Instance.TutorialScreen.OnTextBoxButtonTriggered += OnButtonTriggered;
			
			if (AllowClickingOnBlocker)
			{
				MonoSingleton<TutorialManager>.Instance.TutorialScreen.OnBlockerButtonTriggered += OnButtonTriggered;
				BlockerHandlerInitialized = true;
			}
			
			// Cleared after use, so a later Initialize of this same instance listens to the text
			// box only.
			AllowClickingOnBlocker = false;
		}

		/// <summary>
		/// Verify that the dependency has been fulfilled or not
		/// </summary>
		public override bool Verify()
		{
			return mIsSatisfied;
		}

		/// <summary>
		/// Stops unnecessary event listening and such.
		/// </summary>
		public override void Cease()
		{
			// Removing a handler that was never added is harmless for C# events, but the blocker
			// unsubscribe is still guarded by the flag.
			MonoSingleton<TutorialManager>.Instance.TutorialScreen.OnTextBoxButtonTriggered -= OnButtonTriggered;
			if (BlockerHandlerInitialized)
				MonoSingleton<TutorialManager>.Instance.TutorialScreen.OnBlockerButtonTriggered -= OnButtonTriggered;
			
			BlockerHandlerInitialized = false;
		}

		/// <summary>
		/// Raises the button triggered event.
		/// </summary>
		private void OnButtonTriggered()
		{
			mIsSatisfied = true;
		}
	}
	
	/// <summary>
	/// The Chose card dependency handles card selection
	/// </summary>
	/// <seealso cref="LorvaTor.TutorialModule.TutorialDependency" />
	[Serializable]
	public class SelectCardDependency : TutorialDependency
	{
		public string CardID;

		/// <summary>
		/// Initialize this instance.
		/// </summary>
        protected override void Initialize()
		{
			GameManager.Instance.CurrentGame.Board.State.OnCardSelected += OnCardSelectedHandler;
			GameManager.Instance.CurrentGame.Board.State.OnSetCurrentPlayer += OnSetCurrentPlayerHandler;
			
			// Checks the card already selected for the current player, so a step whose card was
			// picked before it began is satisfied at once.
			OnSetCurrentPlayerHandler(GameManager.Instance.CurrentGame.Board.State.CurrentPlayer); 
		}

		/// <summary>
		/// Verify that the dependency has been fulfilled or not
		/// </summary>
		public override bool Verify()
		{
			return mIsSatisfied;
		}

		/// <summary>
		/// Stops unnecessary event listening and such.
		/// </summary>
		public override void Cease()
		{
			GameManager.Instance.CurrentGame.Board.State.OnCardSelected -= OnCardSelectedHandler;
			GameManager.Instance.CurrentGame.Board.State.OnSetCurrentPlayer -= OnSetCurrentPlayerHandler;
		}

		/// <summary>
		/// Sets OnCardSelected
		/// </summary>
		private void OnCardSelectedHandler(PlayerState aPlayer, ActionCard aCard)
		{
            // Recomputed on every selection, so picking the wrong card after the right one makes
            // the step unsatisfied again.
            mIsSatisfied = aCard.CardID.Equals(CardID);
        }

		/// <summary>
		/// Sets the current player.
		/// </summary>
		private void OnSetCurrentPlayerHandler(PlayerState aPlayer)
		{
			// Throws if the player has no selected card, since CardID is read from it.
			OnCardSelectedHandler(aPlayer, aPlayer.SelectedCard); 
		}
	}

	/// <summary>
	/// The Select Pawn dependency handles a pawn selection.
	/// </summary>
	/// <seealso cref="LorvaTor.TutorialModule.TutorialDependency" />
	[Serializable]
	public class SelectPawnDependency : TutorialDependency
	{
		public Vector2 PawnPosition;

		/// <summary>
		/// Initialize this instance.
		/// </summary>
		protected override void Initialize()
		{
            GameManager.Instance.CurrentGame.GameFlow.OnPawnSelected += OnPawnSelected;
        }

		/// <summary>
		/// Verify that the dependency has been fulfilled or not
		/// </summary>
		public override bool Verify()
		{
			return mIsSatisfied;
		}

		/// <summary>
		/// Stops unnecessary event listening and such.
		/// </summary>
		public override void Cease()
		{
			GameManager.Instance.CurrentGame.GameFlow.OnPawnSelected -= OnPawnSelected;
		}

		/// <summary>
		/// Raised when a pawn has been selected.
		/// </summary>
		/// <param name="aSelectedPawn">Select pawn.</param>
		private void OnPawnSelected(Pawn aSelectedPawn)
		{
			// Exact match only: distance must be exactly zero, so the pawn's board position must
			// equal PawnPosition with no tolerance.
			mIsSatisfied = Vector2.Distance(PawnPosition, GameManager.Instance.CurrentGame.Board.State.GetPawnPosition(aSelectedPawn)) == 0f;
		}
	}

	/// <summary>
	/// The Select PositionOnBoard Dependency.
	/// </summary>
	/// <seealso cref="LorvaTor.TutorialModule.TutorialDependency" />
	[Serializable]
	public class SelectPositionOnBoardDependency : TutorialDependency
	{
		public Vector2 TargetPosition;

		/// <summary>
		/// Initialize this instance.
		/// </summary>
		protected override void Initialize()
		{
			GameManager.Instance.CurrentGame.GameFlow.OnBoardPositionSelected += OnBoardPositionSelected;
		}

		/// <summary>
		/// Verify that the dependency has been fulfilled or not
		/// </summary>
		public override bool Verify()
		{
			return mIsSatisfied;
		}

		/// <summary>
		/// Stops unnecessary event listening and such.
		/// </summary>
		public override void Cease()
		{
			GameManager.Instance.CurrentGame.GameFlow.OnBoardPositionSelected -= OnBoardPositionSelected;
		}

		/// <summary>
		/// Raised when the board position selected.
		/// </summary>
		/// <param name="aPosition">A position.</param>
		private void OnBoardPositionSelected(Vector2 aPosition)
		{
			// Once satisfied it stays satisfied; a later wrong square does not reset it, unlike
			// card selection.
			if (Vector2.Distance(aPosition, TargetPosition) == 0f)
				mIsSatisfied = true;
		}
	}

	/// <summary>
	/// An Animation Completion dependency, waits for the specified animation to finish.
	/// </summary>
	/// <seealso cref="LorvaTor.TutorialModule.TutorialDependency" />
	[Serializable]
	public class WaitForAnimationCompletionDependency : TutorialDependency
	{
		/// <summary>
		/// Stored as ints so the enums serialize; the properties cast both ways.
		/// </summary>
		[SerializeField]
		public int m_Color;
		public EPlayerColor Color { get { return (EPlayerColor)m_Color; } set { m_Color = (int)value; } }
		
		[SerializeField]
		public int m_TutorialAnim;
		public ETutorialAnimationType TutorialAnim { get { return (ETutorialAnimationType)m_TutorialAnim; } set { m_TutorialAnim = (int)value; } }

		/// <summary>
		/// Initialize this instance.
		/// </summary>
		protected override void Initialize()
		{
			// Any other animation type starts nothing and the callback never fires, so the step
			// would never be satisfied.
			switch(TutorialAnim)
			{
				case ETutorialAnimationType.StartAnim:
					GameManager.Instance.CurrentGame.HUD.PanelInfo.DoTutorialShowStartingPlayerAnim(Color, OnAnimationDone);
					break;
				case ETutorialAnimationType.ShowLeftOverCardAnim:
					GameManager.Instance.CurrentGame.HUD.PanelInfo.DoTutorialShowStartingCardAnim(OnAnimationDone);
					break;
				case ETutorialAnimationType.PlayerChangeAnim:
					GameManager.Instance.CurrentGame.HUD.PanelInfo.DoTutorialPlayerAnimation(Color, OnAnimationDone);
					break;
			}
		}

		/// <summary>
		/// Verify that the dependency has been fulfilled or not
		/// </summary>
		public override bool Verify()
		{
			return mIsSatisfied;
		}

		/// <summary>
		/// Stops unnecessary event listening and such.
		/// </summary>
		public override void Cease()
		{
		}
		
		/// <summary>
		/// Raised when the animation ends.
		/// </summary>
		private void OnAnimationDone()
		{
			mIsSatisfied = true;
		}
	}
}
