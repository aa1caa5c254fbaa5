/*
 * Holds the logical game position: a 5x5 grid of cells, the player states, the current player
 * index and the spare card. Moves run through MovePawn, which moves pawns between cells, drops
 * captured pawns from their owner's list and swaps the used card with the spare one. Move
 * generation takes card offsets from the pawn's current cell, then removes off-board cells and
 * cells held by the mover's own side. Winner, threat and can-play checks are all built on that
 * generation, and CreateCopy lets a separate board be changed without touching this one.
 */
using LorvaTor.LoggerModule;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System;

public class BoardState
{
    public int CurrentPlayerID { get; private set; }
    public ActionCard LeftOverCard;

    public GridElementData[,] Grid = new GridElementData[5, 5];
    public List<PlayerState> Players = new List<PlayerState>();

    /// <summary>
    /// Gives null while the index is past the end of Players, for example before players are added.
    /// </summary>
    public PlayerState CurrentPlayer => Players.Count > CurrentPlayerID ? Players[CurrentPlayerID] : null;
    /// <summary>
    /// Assumes two players: index 0 gives player 1, and any other index gives player 0.
    /// </summary>
    public PlayerState WaitingPlayer => Players[CurrentPlayerID == 0 ? 1 : 0];
    public event System.Action<PlayerState, ActionCard> OnCardSelected;
    public void RaiseOnCardSelected(PlayerState aPlayer, ActionCard aCardSelected)
    {
        if (OnCardSelected != null)
            OnCardSelected(aPlayer, aCardSelected);
    }

    public event System.Action<PlayerState> OnSetCurrentPlayer;
    public void RaiseOnSetCurrentPlayer()
    {
        if (OnSetCurrentPlayer != null)
            OnSetCurrentPlayer(CurrentPlayer);
    }

    /// <summary>
    /// Grid cells and players are rebuilt through their own copy methods; LeftOverCard is assigned
    /// directly.
    /// </summary>
    public BoardState CreateCopy()
    {
        var newBoardState = new BoardState();
        for (int x = 0; x < Grid.GetLength(0); x++)
        {
            for (int y = 0; y < Grid.GetLength(1); y++)
            {
                newBoardState.Grid[x, y] = Grid[x, y].CopyGridElementData();
            }
        }

        newBoardState.Players = new List<PlayerState>();
        var playerCount = Players.Count;
        for (int i = 0; i < playerCount; i++)
        {
            newBoardState.Players.Add(Players[i].CopyPlayerData());
        }

        newBoardState.CurrentPlayerID = CurrentPlayerID;
        newBoardState.LeftOverCard = LeftOverCard;

        return newBoardState;
    }

    /// <summary>
    /// Setting the index always raises OnSetCurrentPlayer with the new current player.
    /// </summary>
    public void SetCurrentPlayerID(int aID)
    {
        CurrentPlayerID = aID;

        RaiseOnSetCurrentPlayer();
    }

    /// <summary>
    /// Players are matched by GUID; the result is null when none matches.
    /// </summary>
    public PlayerState GetPlayerDataByOnitamaPlayer(OnitamaPlayer aPlayer)
    {
        return Players.FirstOrDefault(p => p.Player.GUID == aPlayer.GUID);
    }
    public PlayerState GetPlayerByColor(EPlayerColor aColor)
    {
        return Players.FirstOrDefault(p => p.PlayerColor == aColor);
    }

    /// <summary>
    /// The move is also the card exchange: the player takes the spare card in place of the used
    /// one, and the used card becomes the new spare.
    /// </summary>
    public Pawn MovePawn(PlayerState aPlayer, ActionCard aCardUsed, Pawn aPawnToMove, Vector2 aGridPosition)
    {
        Pawn pawnCurrentlyAtPosition = null;
        // A null pawn skips all grid changes but still swaps cards.
        if (aPawnToMove != null)
        {
            //Remove old position.
            GridElementData oldElement = GetGridElement(GetPawnPosition(aPawnToMove));
            if (oldElement != null)
            {
                oldElement.RemovePawnFromGridPosition();
            }

            //set up new position.
            GridElementData newElement = GetGridElement(aGridPosition);
            // Any pawn already on the target is read before the mover replaces it, then taken out
            // of its owner's pawn list and returned as the capture.
            pawnCurrentlyAtPosition = newElement.PawnOnPosition;
            newElement.AddPawnToGridPosition(aPawnToMove);

            //remove another pawn.
            if (pawnCurrentlyAtPosition != null)
            {
                var playerData = GetPlayerDataByOnitamaPlayer(pawnCurrentlyAtPosition.PlayerOwner);

                playerData.PlayerPawns.Remove(pawnCurrentlyAtPosition);
            }
        }

        aPlayer.ReplaceCard(LeftOverCard, aCardUsed);

        LeftOverCard = aCardUsed;
        return pawnCurrentlyAtPosition;
    }

    public void SetUpPawnInitialPosition(Pawn aPawn, Vector2 aInitPosition)
    {
        GridElementData currentGridElement = GetGridElement(aInitPosition);

        currentGridElement.AddPawnToGridPosition(aPawn);
    }

    /// <summary>
    /// Linear search over all 25 cells; returns (-1,-1) with a warning when the pawn is not on the
    /// grid.
    /// </summary>
    public Vector2 GetPawnPosition(Pawn aPawn)
    {
        for (int x = 0; x < Grid.GetLength(0); x++)
        {
            for (int y = 0; y < Grid.GetLength(1); y++)
            {
                // For a non-null pawn this matches the cell that holds that pawn.
                if ((aPawn == Grid[x, y].PawnOnPosition) == (aPawn != null))
                {
                    return new Vector2(x, y);
                }
            }
        }
        Debug.LogWarning("ERROR: Pawn was not found on board.");
        return new Vector2(-1, -1);
    }

    /// <summary>
    /// Out-of-range indices are caught and logged, giving null instead of an exception.
    /// </summary>
    public Pawn GetPawnAtPosition(Vector2 aPosition)
    {
        try
        {
            return Grid[(int)aPosition.x, (int)aPosition.y].PawnOnPosition;
        }
        catch (Exception e)
        {
            LorvaTor.LoggerModule.Logger.Log("Invalid position in function GetPawnAtPosition(): " + aPosition.ToString() + " , " + e.Message);
        }

        return null;
    }

    /// <summary>
    /// Allowed when the cell is empty or holds a pawn of another owner, compared by GUID.
    /// </summary>
    public bool CanPawnMoveAtPosition(Pawn aPawnToMove, Vector2 aGridPosition)
    {
        GridElementData gridData = GetGridElement(aGridPosition);

        //If there's no pawn or pawns from different teams on that spot, return true.
        return gridData.PawnOnPosition == null || gridData.PawnOnPosition.PlayerOwner.GUID != aPawnToMove.PlayerOwner.GUID;
    }

    public bool IsValidBoardPosition(Vector2 aPosition)
    {
        return (aPosition.x >= 0 && aPosition.x < 5 && aPosition.y >= 0 && aPosition.y < 5);
    }
    public GridElementData GetGridElement(Vector2 aGridPosition)
    {
        // Fractional coordinates pass the check and are cut toward zero, so (4.5, 0) reads
        // Grid[4,0]; anything outside gives null.
        if (aGridPosition.x >= 0 && Grid.GetLength(0) > aGridPosition.x && aGridPosition.y >= 0 && Grid.GetLength(1) > aGridPosition.y)
            return Grid[(int)aGridPosition.x, (int)aGridPosition.y];
        return null;
    }

    /// <summary>
    /// Each card offset, read for the pawn owner's side, is added to the pawn's cell; e.g. a pawn
    /// on (2,0) with offset (0,1) reaches (2,1). Repeats, off-board cells and cells holding own
    /// pieces are dropped.
    /// </summary>
    public List<Vector2> GetAllPossiblePositions(Pawn aPawn, ActionCard aCard)
    {
        List<Vector2> possiblePos = new List<Vector2>();

        var possibleMoves = aCard.GetPossibleMoves(GetPlayerDataByOnitamaPlayer(aPawn.PlayerOwner).IsInverseSide);
        var possibleMovesCount = possibleMoves.Count;
        for (int i = 0; i < possibleMovesCount; i++)
        {
            Vector2 move = possibleMoves[i];
            Vector2 oldPos = GetPawnPosition(aPawn);
            Vector2 boardPos = new Vector2(oldPos.x + move.x, oldPos.y + move.y);

            if (!possiblePos.Exists(v => v.x == boardPos.x && v.y == boardPos.y) && IsValidBoardPosition(boardPos) && CanPawnMoveAtPosition(aPawn, boardPos))
            {
                possiblePos.Add(boardPos);
            }
        }

        return possiblePos;
    }

    /// <summary>
    /// A player with no king left loses to the next player in the list; otherwise a king standing
    /// on the far temple, (2,4) or (2,0) for the inverse side, wins.
    /// </summary>
    public PlayerState GetGameWinner()
    {
        for (int i = 0; i < Players.Count; i++)
        {
            if (!Players[i].PlayerPawns.Exists(pawn => pawn.IsKingPawn))
            {
                // With two players, player 0 losing its king returns player 1.
                return Players[(i + 1) % Players.Count];
            }

            if (Vector2.Distance(GetPawnPosition(Players[i].KingPawn), Players[i].IsInverseSide ? new Vector2(2, 0) : new Vector2(2, 4)) == 0)
            {
                return Players[i];
            }
        }

        return null;
    }

    /// <summary>
    /// True when any opposing pawn can reach this pawn's cell with any card its player holds.
    /// </summary>
    public bool CanPawnGetKilledByEnemy(Pawn aPawn)
    {
        var pawnPosition = GetPawnPosition(aPawn);
        for (int playerId = 0, count = Players.Count; playerId < count; playerId++)
        {
            var player = Players[playerId];
            if (player.Player.GUID == aPawn.PlayerOwner.GUID)
                continue;

            for (int cardId = 0, cardCount = player.Cards.Count; cardId < cardCount; cardId++)
            {
                var card = player.Cards[cardId];

                for (int pawnId = 0, pawnCount = player.PlayerPawns.Count; pawnId < pawnCount; pawnId++)
                {
                    var pawn = player.PlayerPawns[pawnId];

                    var possibleMovePositions = GetAllPossiblePositions(pawn, card);
                    if (possibleMovePositions.Exists(p => Vector2.Distance(p, pawnPosition) == 0))
                        return true;
                }
            }

            // The loop stops after the first player that is not the owner, so only that opponent
            // is checked.
            break;
        }

        return false;
    }

    /// <summary>
    /// Returns at the first card and pawn pair with a legal target; a player with no cards or no
    /// pawns gets false.
    /// </summary>
    public bool CanPlayerPlay(PlayerState aPlayer)
    {
        for (int cardId = 0; cardId < aPlayer.Cards.Count; cardId++)
        {
            for (int pawnId = 0; pawnId < aPlayer.PlayerPawns.Count; pawnId++)
            {
                var possibleMovePositions = GetAllPossiblePositions(aPlayer.PlayerPawns[pawnId], aPlayer.Cards[cardId]);
                if (possibleMovePositions.Count > 0)
                    return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Gives the larger of the two axis gaps, so (0,0) to (3,1) gives 3, the number of king-style
    /// steps between them.
    /// </summary>
    public static int CalculateDistanceToPosition(Vector2 pos1, Vector2 pos2)
    {
        Vector2 distance = new Vector2();
        distance.x = Mathf.Abs(pos1.x - pos2.x);
        distance.y = Mathf.Abs(pos1.y - pos2.y);
        return Mathf.Max((int)distance.x, (int)distance.y);
    }
}
