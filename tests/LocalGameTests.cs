/*
 * Drives local games through the shared driver: a game against the AI at two levels, a
 * pass-and-play game played to the end twice, a game left and resumed from the same save folder,
 * and a turn with no legal move. Each test boots, clicks through the menus, then waits on
 * HumanToPlay before every user action. HumanToPlay reads the game flow, the queued events and the
 * last recorded move, so the board is not touched while a move is still being carried out.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Host;
using LorvaTor.EltaVio;
using UnityEngine;
using Xunit;

public class LocalGameTests : GameDriver
{
	static GameFlow Flow => Game.GameFlow;

	// A human may touch the board: the game runs, nothing is queued and the last move is not his.
	static bool HumanToPlay => Game != null && Flow != null && Flow.IsGameStarted && Flow.State == GameFlow.EGameFlowState.WaitingForNextEvent
		&& !Game.GameInfo.GameState.IsThereWaitingEvent() && Board.CurrentPlayer.IsHuman
		&& (Flow.Moves.Count == 0 || Flow.Moves.Last().PlayerLocalID != Game.GameInfo.GetLocalIDWithPlayer(Board.CurrentPlayer.Player));

	/// <summary>
	/// Picks the opponent row aLevel and starts; waiting on HumanToPlay also lets the AI move first
	/// when it holds the opening turn.
	/// </summary>
	static void StartAIGame(int aLevel)
	{
		Run("click MainMenuScreen OnLocalTriggered", "wait 2", $"click OpponentElement#{aLevel} OnOpponentSelected", "click LocalGameScreen OnOkButtonTriggered");
		WaitUntil(() => HumanToPlay);
	}

	/// <summary>
	/// Each row pairs an opponent row in the list with the AI level and board evaluator type that
	/// row is expected to set up.
	/// </summary>
	[Theory]
	[InlineData(1, EAILevel.Easy, typeof(EasyBoardStateEvaluator))]
	[InlineData(2, EAILevel.Medium, typeof(BatnamBoardStateEvaluator))]
	public void AIGameAnswersAHumanMoveWithALegalMove(int aElement, EAILevel aLevel, Type aEvaluator)
	{
		Boot();
		StartAIGame(aElement);
		OnitamaAIAgent lAI = (OnitamaAIAgent)Board.Players.First(p => !p.IsHuman).Player.Agent;
		Assert.Equal(aLevel, lAI.Settings.AILevel);
		Assert.IsType(aEvaluator, lAI.Settings.GetBoardStateEvaluatorInstance(lAI.Settings));

		// The human's move brings the count to lCount + 1 and the AI's answer to lCount + 2.
		int lCount = Flow.Moves.Count;
		Play(StudentMove(Board.CurrentPlayer));
		WaitUntil(() => Flow.Moves.Count == lCount + 1 && Flow.State == GameFlow.EGameFlowState.WaitingForNextEvent);
		PlayerState lAIState = Board.Players.First(p => !p.IsHuman);
		// The AI's legal moves are taken between the two moves and keyed by CardID, because
		// PlayerMove records the card by ID rather than by hand index.
		var lLegal = LegalMoves(lAIState).Select(m => (lAIState.Cards[m.Card].CardID, m.From, m.To)).ToList();

		WaitUntil(() => Flow.Moves.Count == lCount + 2);
		PlayerMove lMove = Flow.Moves.Last();
		Assert.Contains((lMove.CardUsed, lMove.InitialPosition, lMove.TargetPosition), lLegal);
		WaitUntil(() => HumanToPlay);
		// After the AI's move, the target square holds one of the AI's pawns.
		Assert.Equal(lAIState.PlayerColor, Board.GetPawnAtPosition(lMove.TargetPosition).Color);
		Assert.DoesNotContain("Exception", m_Out.ToString());
	}

	// Plays both sides until the game is won, checking that they take turns; wins first, then captures, else any move.
	static PlayerState PlayToTheEnd(System.Random aRandom)
	{
		PlayerState lLast = null;
		WaitUntil(() => HumanToPlay);
		while (Board.GetGameWinner() == null)
		{
			// Caps the game at 300 moves so a loop that never wins fails instead of running on.
			Assert.True(Flow.Moves.Count < 300);
			WaitUntil(() => HumanToPlay);
			// Consecutive turns must belong to different players.
			Assert.NotSame(lLast, Board.CurrentPlayer);
			lLast = Board.CurrentPlayer;
			Vector2 lTemple = lLast.IsInverseSide ? new Vector2(2, 0) : new Vector2(2, 4);
			// Example: a master stepping onto the opposing temple, (2,4) unless the side is
			// inverse, scores 2, as does taking a master; any other capture scores 1 and a quiet
			// move 0.
			Func<(int Card, Vector2 From, Vector2 To), int> lScore = m => Board.GetPawnAtPosition(m.To) == null
				? (Board.GetPawnAtPosition(m.From).IsKingPawn && m.To.Equals(lTemple) ? 2 : 0) : (Board.GetPawnAtPosition(m.To).IsKingPawn ? 2 : 1);
			var lMoves = LegalMoves(lLast);
			// With no legal move, the first card button passes the turn.
			if (lMoves.Count == 0)
				Run("click HUDScreen OnFirstCardClicked");
			else
				Play(lMoves.Where(m => lScore(m) == lMoves.Max(lScore)).OrderBy(m => aRandom.Next()).First());
			// Waits until this player's move is recorded and no event is still executing, so the
			// next pass of the loop sees the new turn.
			WaitUntil(() => Flow.Moves.Count > 0 && Flow.Moves.Last().PlayerLocalID == Game.GameInfo.GetLocalIDWithPlayer(lLast.Player) && Flow.State != GameFlow.EGameFlowState.ExecutingEvent);
		}
		PlayerState lWinner = Board.GetGameWinner();
		PlayerState lLoser = Board.Players.First(p => p != lWinner);
		Assert.Same(lLast, lWinner);
		// The win came either from the loser's master being taken or from the winner's master
		// standing on the opposing temple.
		Assert.True(!lLoser.PlayerPawns.Contains(lLoser.KingPawn) || Board.GetPawnPosition(lWinner.KingPawn).Equals(lWinner.IsInverseSide ? new Vector2(2, 0) : new Vector2(2, 4)));
		WaitUntil(() => Shown(EScreen.ResultScreen));
		return lWinner;
	}

	[Fact]
	public void PassAndPlayAlternatesPlayersEndsOnAMasterTakenOrATempleReachedAndRematches()
	{
		Boot();
		Run("click MainMenuScreen OnPassNPlayTriggered", "wait 2", "click PassNPlayGameScreen OnOkButtonTriggered");
		// A fixed seed keeps the choice of moves repeatable, and the same generator is used for
		// both games.
		var lRandom = new System.Random(4);
		PlayToTheEnd(lRandom);
		Assert.Equal(1, Configuration.Settings.TotalPassNPlayGamesPlayed);
		Assert.Null(Configuration.LocalSave);

		Run("click ResultScreen OnYesButtonTrigger");
		// Waiting for an empty move list keeps the finished game from being taken for the rematch.
		WaitUntil(() => HumanToPlay && Flow.Moves.Count == 0);
		Assert.Equal(ELaunchMethod.rematch, Game.GameInfo.LaunchMethod);
		Assert.True(Game.GameInfo.IsPassAndPlayGame());
		PlayToTheEnd(lRandom);
		Assert.Equal(2, Configuration.Settings.TotalPassNPlayGamesPlayed);

		Run("click ResultScreen OnNoButtonTrigger", "wait 3");
		Assert.True(Shown(EScreen.MainMenuScreen));
		Assert.Null(GameManager.Instance.CurrentGame);
		Assert.DoesNotContain("Exception", m_Out.ToString());
	}

	[Fact]
	public void ResumeRestoresTheMovesOfALeftGame()
	{
		string lFolder = Boot();
		StartAIGame(1);
		// Each round is a human move and the AI's answer, so the count grows by 2.
		for (int i = 0; i < 2; i++)
		{
			int lCount = Flow.Moves.Count;
			Play(StudentMove(Board.CurrentPlayer));
			WaitUntil(() => Flow.Moves.Count == lCount + 2 && HumanToPlay);
		}
		// Each move becomes one string: card, start square and target square.
		List<string> lMoves = Flow.Moves.Select(m => m.CardUsed + m.InitialPosition + m.TargetPosition).ToList();
		string lCards = string.Join(",", Board.Players.SelectMany(p => p.Cards).Select(c => c.CardID));
		Run("click OptionScreen OnMainMenuButtonTriggered", "wait 3");
		Assert.True(Shown(EScreen.MainMenuScreen));
		Assert.Equal(lMoves.Count, Configuration.LocalSave.PlayerMoves.Count);

		// A later launch.
		Boot(lFolder);
		Run("click OptionScreen OnResumeGamesButtonTriggered", "wait 2", "click ResumeGamesGameInfo OnSelectGameTriggered");
		WaitUntil(() => HumanToPlay);
		Assert.Equal(lMoves, Flow.Moves.Select(m => m.CardUsed + m.InitialPosition + m.TargetPosition));
		Assert.Equal(lCards, string.Join(",", Board.Players.SelectMany(p => p.Cards).Select(c => c.CardID)));
		Assert.Equal(ELaunchMethod.resume, Game.GameInfo.LaunchMethod);
		Assert.DoesNotContain("Exception", m_Out.ToString());
	}

	[Fact]
	public void NoLegalMoveShowsThePassAndACardPasses()
	{
		Boot();
		Run("click MainMenuScreen OnPassNPlayTriggered", "wait 2", "click PassNPlayGameScreen OnOkButtonTriggered");
		WaitUntil(() => HumanToPlay);
		PlayerState lFirst = Board.CurrentPlayer, lSecond = Board.WaitingPlayer;
		// The second player holds only a card that goes backwards, off the board from his home row.
		ActionCard lBack = BoardStateTests.Card("back", 0, -1);
		// Gives the added card a localization key.
		lBack.LocalizationKey = "Cards/Back";
		Flow.Cards.Add(lBack);
		// Both hand slots hold the backward card, so the second player has no legal move.
		lSecond.Cards[0] = lSecond.Cards[1] = lBack;
		// The target avoids rows 0 and 4, so this move cannot end the game on a temple.
		var lMove = LegalMoves(lFirst).First(m => m.To.y != 0 && m.To.y != 4);
		ActionCard lUsed = lFirst.Cards[lMove.Card];
		Play(lMove);
		WaitUntil(() => Shown(EScreen.NoAvailableMovesScreen) && HumanToPlay);
		Assert.Same(lSecond, Board.CurrentPlayer);

		Run("click HUDScreen OnFirstCardClicked");
		WaitUntil(() => HumanToPlay && Board.CurrentPlayer == lFirst);
		Assert.False(Shown(EScreen.NoAvailableMovesScreen));
		// The pass is recorded as a move from (-1,-1).
		Assert.Equal(new Vector2(-1, -1), Flow.Moves.Last().InitialPosition);
		Assert.Same(lBack, Board.LeftOverCard);
		// The first player's used card went to the left-over slot, and the pass hands it to the
		// second player.
		Assert.Same(lUsed, lSecond.Cards[0]);
		Assert.DoesNotContain("Exception", m_Out.ToString());
	}
}
