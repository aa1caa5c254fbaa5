/*
 * Checks BoardState's move rules on a board built by hand, without a running game. NewBoard fills
 * a 5 by 5 grid with GridElementData on new GameObjects. It then gives blue five pawns on row 0
 * and red five on row 4, each king at x = 2. Card builds action cards from flat lists of move
 * offsets. The tests ask the board for reachable squares and make a move, then check the capture
 * and the exchange of the played card with the spare card.
 */
using System.Collections.Generic;
using System.Linq;
using LorvaTor.EltaVio;
using RentaBex.PlayReal.Plugin.Network;
using UnityEngine;
using Xunit;

public class BoardStateTests
{
	// Two players as the game's GameInfo creates them, pawns on their home rows, and a board of grid squares.
	static BoardState NewBoard(out PlayerState aBlue, out PlayerState aRed)
	{
		// Each call puts a fresh connection on the shared AsmodeeManager instance, and every board
		// takes its players from that connection's new GameInfo.
		AsmodeeManager.Instance.ServerConnection = new OnitamaServerConnectionHandler(new AsmodeeNet.Foundation.NetworkParameters());
		GameInfo lInfo = AsmodeeManager.Instance.ServerConnection.GameInfo;
		var lBoard = new BoardState();
		for (int x = 0; x < 5; x++)
			for (int y = 0; y < 5; y++)
				lBoard.Grid[x, y] = new GridElementData(new GameObject().AddComponent<GridElement>(), x, y);
		aBlue = NewPlayer(lBoard, (OnitamaPlayer)lInfo.CreatePlayer(null, 0, EAgentType.Human, EPlayerPresence.Absent), EPlayerColor.Blue, 0);
		aRed = NewPlayer(lBoard, (OnitamaPlayer)lInfo.CreatePlayer(null, 1, EAgentType.Human, EPlayerPresence.Absent), EPlayerColor.Red, 4);
		return lBoard;
	}

	static PlayerState NewPlayer(BoardState aBoard, OnitamaPlayer aPlayer, EPlayerColor aColor, int aRow)
	{
		var lPawns = new List<Pawn>();
		for (int x = 0; x < 5; x++)
		{
			Pawn lPawn = new GameObject().AddComponent<Pawn>();
			lPawn.Color = aColor;
			lPawn.IsKingPawn = x == 2;
			aBoard.SetUpPawnInitialPosition(lPawn, new Vector2(x, aRow));
			lPawns.Add(lPawn);
		}
		var lState = new PlayerState(aPlayer, lPawns, aColor == EPlayerColor.Blue);
		aBoard.Players.Add(lState);
		return lState;
	}

	/// <summary>
	/// The numbers are read in pairs, so (-1, 0, 1, 0, 0, -1) gives the moves (-1,0), (1,0) and
	/// (0,-1). An odd count throws IndexOutOfRangeException on the last pair.
	/// </summary>
	internal static ActionCard Card(string aId, params int[] aMoves)
	{
		var lCard = new ActionCard { CardID = aId };
		for (int i = 0; i < aMoves.Length; i += 2)
			lCard.PossibleMoves.Add(new Vector2(aMoves[i], aMoves[i + 1]));
		return lCard;
	}

	[Fact]
	public void MovingAPawnWithACardCapturesAndSwapsTheCardWithTheSpare()
	{
		BoardState lBoard = NewBoard(out PlayerState lBlue, out PlayerState lRed);
		// From blue's corner pawn at (0,0), the offset (0,4) reaches (0,4), where red's first pawn
		// stands, so the move must capture it.
		ActionCard lLeap = Card("Leap", 0, 4), lSpare = Card("Spare", 0, 1);
		lBlue.GiveCards(new List<ActionCard> { lLeap, Card("Other", 1, 0) });
		lBoard.LeftOverCard = lSpare;
		Pawn lPawn = lBlue.PlayerPawns[0];
		Pawn lTarget = lRed.PlayerPawns[0];

		Assert.Contains(new Vector2(0, 4), lBoard.GetAllPossiblePositions(lPawn, lLeap));
		Pawn lCaptured = lBoard.MovePawn(lBlue, lLeap, lPawn, new Vector2(0, 4));

		Assert.Same(lTarget, lCaptured);
		Assert.Equal(new Vector2(0, 4), lBoard.GetPawnPosition(lPawn));
		Assert.Null(lBoard.GetPawnAtPosition(new Vector2(0, 0)));
		Assert.DoesNotContain(lTarget, lRed.PlayerPawns);
		// The played card goes to LeftOverCard and the spare takes its slot 0 in blue's hand.
		Assert.Same(lSpare, lBlue.Cards[0]);
		Assert.Same(lLeap, lBoard.LeftOverCard);
	}

	[Fact]
	public void AMoveOffTheBoardOrOntoAnOwnPawnIsRefused()
	{
		BoardState lBoard = NewBoard(out PlayerState lBlue, out _);
		// The corner pawn: left and back are off the board, right is its own pawn.
		Assert.Empty(lBoard.GetAllPossiblePositions(lBlue.PlayerPawns[0], Card("Sideways", -1, 0, 1, 0, 0, -1)));
	}
}
