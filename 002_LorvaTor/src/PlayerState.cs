using System;
using System.Collections.Generic;
using System.Linq;
using LorvaTor.EltaVio;
using UnityEngine;
using LorvaTor;
using LorvaTor.Audio;

public class PlayerState
{
    //Stock data
    public OnitamaPlayer Player {get; private set;}
    public EPlayerColor PlayerColor {get; private set;}

    //Tweaking data
	public bool IsInverseSide = false;
    public int SelectedCardID = 0;

    public Pawn KingPawn = null;

    // Game data
    public bool IsHuman = true;
    public bool IsMe = true;

    public List<ActionCard> Cards = new List<ActionCard>();
    public List<Pawn> PlayerPawns = new List<Pawn>();

    public PlayerState()
    {}

    /// <summary>
    /// aPlayerPawns must hold at least one pawn, because the first pawn sets the player's colour.
    /// </summary>
    public PlayerState(OnitamaPlayer aPlayer, List<Pawn> aPlayerPawns, bool aIsFirstToPlay)
    {
        Player = aPlayer;
        IsHuman = aPlayer.Agent is HumanAgent;
        IsMe = aPlayer.IsMe();
        PlayerPawns = new List<Pawn>(aPlayerPawns);

        for (int p = 0; p < PlayerPawns.Count; p++)
        {
            PlayerPawns[p].SetupPawn(aPlayer);
            if (PlayerPawns[p].IsKingPawn) KingPawn = PlayerPawns[p];
        }
        PlayerColor = PlayerPawns[0].Color;
        // Red players are drawn on the inverse side.
        IsInverseSide = (PlayerColor == EPlayerColor.Red);
    }

    /// <summary>
    /// Throws if SelectedCardID is not a valid index into Cards, e.g. before any cards are given.
    /// </summary>
    public ActionCard SelectedCard
    {
        get { return Cards[SelectedCardID]; }
    }

    /// <summary>
    /// The lists are copied, but the pawns, cards and player inside them are shared with the
    /// original.
    /// </summary>
    public PlayerState CopyPlayerData()
    {
        PlayerState lPlayerCopy = new PlayerState();

        lPlayerCopy.IsHuman = IsHuman;
        lPlayerCopy.IsMe = IsMe;
        lPlayerCopy.IsInverseSide = IsInverseSide;
        lPlayerCopy.Cards = new List<ActionCard>(Cards);
        lPlayerCopy.SelectedCardID = SelectedCardID;
        lPlayerCopy.KingPawn = KingPawn;
        foreach (Pawn pawn in PlayerPawns)
        {
            lPlayerCopy.PlayerPawns.Add(pawn);
        }
        lPlayerCopy.Player = Player;
        lPlayerCopy.PlayerColor = PlayerColor;
        return lPlayerCopy;
    }

    public bool IsTopPlayer()
    {
        return (PlayerColor == EPlayerColor.Blue && GameManager.Instance.CurrentGame.Board.BoardIsFlipped) ||
        (PlayerColor == EPlayerColor.Red && !GameManager.Instance.CurrentGame.Board.BoardIsFlipped);
    }

    public bool IsPawnOwner(Pawn aPawn)
    {
        return PlayerPawns.Contains(aPawn);
    }

    /// Called when player clicked the first card
    public void OnFirstCardClicked()
    {
        // The deadlock check runs before the early returns, so clicking an already selected card
        // can still queue a pass move.
        CheckForPlayerActionDeadlock(Cards[0]);
        //Do nothing of already selected
        if (SelectedCardID == 0) return;
        //Or if game is not allowing player to choose a card yet
        if (!GameManager.Instance.CurrentGame.GameFlow.CanSelectCard(Cards[0])) return;

        AudioInterface.PlaySound("Onitama_Select");
        SelectCard(0);    //Set selected card to first card
        GameManager.Instance.CurrentGame.GameFlow.CalculatePossiblePositions();      //Update highlight positions
        GameManager.Instance.CurrentGame.HUD.UpdateCards(false); // Update placement of cards
    }

    /// Called when player clicked the second card
    public void OnSecondCardClicked()
    {
        CheckForPlayerActionDeadlock(Cards[1]);

        //Do nothing of already selected
        if (SelectedCardID == 1) return;
        //Or if game is not allowing player to choose a card yet
        if (!GameManager.Instance.CurrentGame.GameFlow.CanSelectCard(Cards[1])) return;

        AudioInterface.PlaySound("Onitama_Select");
        SelectCard(1);    //Set selected card to second card
        GameManager.Instance.CurrentGame.GameFlow.CalculatePossiblePositions();      //Update highlight positions
        GameManager.Instance.CurrentGame.HUD.UpdateCards(false); // Update placement of cards
    }

    /// <summary>
    /// A stuck current player gets a move with the source (-1,-1); it is queued only if the last
    /// queued move did not come from this player.
    /// </summary>
    public void CheckForPlayerActionDeadlock(ActionCard aCard)
    {
        // Check if Player is Deadlocked
        if ( GameManager.Instance.CurrentGame.Board.State.CurrentPlayer == this &&
            !GameManager.Instance.CurrentGame.Board.State.CanPlayerPlay(this))
        {
            PlayerMove prevMove = GameManager.Instance.CurrentGame.GameFlow.Moves.LastOrDefault();
            int playerID = GameManager.Instance.CurrentGame.GameInfo.GetLocalIDWithPlayer(Player);
            // If playerAction is already pending, no need to add another
            if (prevMove == null || prevMove.PlayerLocalID != playerID )
            {
                GameManager.Instance.CurrentGame.GameFlow.AddPlayerMoveToQueue(new PlayerMove(new Vector2(-1, -1), aCard.CardID, new Vector2(0, 0), playerID));
            }
        }
    }

    public void SelectCard(string aCardName)
    {
        // A name that matches no card gives index -1, which makes SelectedCard throw.
        ActionCard cardToSelect = Cards.FirstOrDefault(c => c.CardID.Equals(aCardName));
        SelectCard(Cards.IndexOf(cardToSelect));
    }

    public void SelectCard( int aSelectedCardID )
    {
        SelectedCardID = aSelectedCardID;
        GameManager.Instance.CurrentGame.Board.State.RaiseOnCardSelected(this, SelectedCard);
    }

    /// Give cards at the start of the game
    public void GiveCards(List<ActionCard> aCardsToGive)
    {
        foreach(ActionCard card in aCardsToGive)
        {
            GiveCard( card );
        }
    }

    public void GiveCard( ActionCard aCardToGive )
    {
        Cards.Add( aCardToGive );
    }


    /// <summary>
    /// aCardToRemove must be in Cards; otherwise the index is -1 and the assignment throws.
    /// </summary>
    public void ReplaceCard( ActionCard aCardToGive, ActionCard aCardToRemove )
    {
        int index = Cards.IndexOf(aCardToRemove);
        Cards[index] = aCardToGive;


    }

}
