using System;
using System.Linq;
using LorvaTor;

/// <summary>
/// Scores a board from the AI's point of view: positive favours the AI, negative favours its
/// opponents. Each term is switched on by a non-zero setting.
/// </summary>
public class BatnamBoardStateEvaluator : BoardStateEvaluator
{
	// One generator per search thread, seeded once, so every evaluation draws a new factor.
	[ThreadStatic] private static Random s_Random;

	public BatnamBoardStateEvaluator(AISettings aAISettings) : base(aAISettings)
	{

	}

	public override int EvaluateBoardState(BoardState aBoardState, PlayerState aAIPlayerReference, MinimaxNode aNode)
	{
		// The board state may hold copies of the players, so the AI is matched by GUID rather than
		// by reference; First throws if no player matches.
		PlayerState tVirtualAI = aBoardState.Players.First(p => p.Player.GUID == aAIPlayerReference.Player.GUID);

		float tCurrentBoardState = 0;

		PlayerState tGameWinner = aBoardState.GetGameWinner();

		int tPlayersCount = aBoardState.Players.Count;

        //Multiplicateur que l'on utilisera pour ajouter de l'aléatoire dans le backend.
        float tRangeModifier;
        // A zero at either end disables the random factor, so the score is left unscaled.
        if (Settings.RangeModifierBottomValue == 0 || Settings.RangeModifierTopValue == 0)
        {
            tRangeModifier = 1f;
        }
        else
        {
			var tRandom = s_Random ?? (s_Random = new Random(Guid.NewGuid().GetHashCode()));
            if (Settings.RangeModifierBottomValue < Settings.RangeModifierTopValue)
            {
                // Next excludes its upper bound, so settings of 90 and 110 give a factor from 0.90
                // to 1.09.
                tRangeModifier = (float)tRandom.Next(Settings.RangeModifierBottomValue, Settings.RangeModifierTopValue) / 100;
            }
            else
            {

				// Swapping the bounds lets the settings be entered in either order; when they are
				// equal, Next returns that value and the factor is value/100.
				tRangeModifier = (float)tRandom.Next(Settings.RangeModifierTopValue, Settings.RangeModifierBottomValue) / 100;
            }
        }

		for(int i = 0; i < tPlayersCount; ++i) 
		{
			PlayerState tPlayer = aBoardState.Players[i];
			// Every player other than the AI counts against it, so this also works with more than
			// two players.
			int tMultiplicateur = (tPlayer.Player.GUID == tVirtualAI.Player.GUID) ? 1 : -1;
			
			//Si le joueur à gagner 
			tCurrentBoardState += ((tGameWinner == tPlayer) ? tMultiplicateur * Settings.WinGameValue : 0);

			tCurrentBoardState += EvaluatePawnsAdvantage(tPlayer, tMultiplicateur);

			//Si ce n'est pas le player qui est évalué et que le roi est encore en vie
			//Évaluer la position du roi dans le temple enemie pour permetrte à l'ia de l'enéliminer plus rapidement
			if(tPlayer.Player.GUID != tVirtualAI.Player.GUID && tPlayer.PlayerPawns.Contains(tPlayer.KingPawn)) 
			{
				// Only opponents whose king is still on the board are scored here; GetPawnPosition
				// is never asked about a captured king.
				tCurrentBoardState += EvaluateEnemyKingApproachingTemple(aBoardState, tPlayer);
			}
		}

		//Prise en compte de la pénalité de pertes de pion pour l'IA
		if (Settings.PawnReduction != 0)
		{
			tCurrentBoardState += EvaluateLosePawnsPenalty(aBoardState, tVirtualAI);
		}

		//Bonus carte récupérés pour l'IA
		if (Settings.UseCardKeptBonuses)
		{
			tCurrentBoardState += EvaluateCardKeptBonuses(aBoardState, tVirtualAI);
		}

		//Pénalité de distance entre le pion et le roi
		if (Settings.PawnDistanceFromKingPenalty != 0)
		{
			tCurrentBoardState += EvaluatePawnDistancePenalty(aBoardState, tVirtualAI);
		}

		if (Settings.KingFarFromEndReduction != 0)
		{
			tCurrentBoardState += EvaluateKingApproachingOpponentTemple(aBoardState, tVirtualAI);
		}

		if (Settings.KingCheckmateFirstMovePenalty != 0)
		{
			// aNode is used to tell whether this position lies one move below the root of the
			// search tree.
			tCurrentBoardState += EvaluateKingCheckmateFirstTurn(aBoardState, tVirtualAI, aNode);
		}

		//On ajoute un peu de variations toujours utile pour rendre l'IA  Thanos et moins prévisible
		tCurrentBoardState *= tRangeModifier;

		// The float is truncated toward zero, so small scaled terms can be lost.
		return (int)tCurrentBoardState;
	}

	/// <summary>
	/// The sign comes from aMultiplicator, while the weight is chosen by side: OwnPawnValue for the
	/// AI, OpponentPawnValue for others.
	/// </summary>
	public int EvaluatePawnsAdvantage(PlayerState aPlayer, int aMultiplicator) 
	{
		if(aMultiplicator > 0)
			return aMultiplicator * Settings.OwnPawnValue * aPlayer.PlayerPawns.Count;
		else
			return aMultiplicator * Settings.OpponentPawnValue * aPlayer.PlayerPawns.Count;
	}

	/// <summary>
	/// Penalises the AI as the enemy king nears its goal temple. With distance 2, the value is
	/// -(5-2)*penalty; at distance 5 or more it is 0.
	/// </summary>
	public int EvaluateEnemyKingApproachingTemple(BoardState aBoardState, PlayerState aPlayer) 
	{
		UnityEngine.Vector2 tOpponentTemple = aPlayer.IsInverseSide ? new UnityEngine.Vector2(2, 0) : new UnityEngine.Vector2(2, 4);
		return -1 * UnityEngine.Mathf.Max(0, 5 - BoardState.CalculateDistanceToPosition(aBoardState.GetPawnPosition(aPlayer.KingPawn), tOpponentTemple)) * Settings.EnnemyKingTempleDistancePenalty;
	}

	public int EvaluateLosePawnsPenalty(BoardState aBoardState, PlayerState aAIPlayer)
    {
		// Assumes a starting count of five pawns: with 3 pawns left this gives -2*PawnReduction.
		// More than five pawns would turn it into a bonus.
		return -1 * (5 - aAIPlayer.PlayerPawns.Count) * Settings.PawnReduction;
    }

	public int EvaluateCardKeptBonuses(BoardState aBoardState, PlayerState aAIPlayer)
    {
		// The bonus is applied only when it is not the AI's turn, and it matches the left-over
		// card's ID against the configured card names.
		if(aBoardState.CurrentPlayer != aAIPlayer)
        {
			for(int i = 0; i < Settings.CardKeptBonuses.Count; ++i)
            {
				if (aBoardState.LeftOverCard.CardID.Equals(Settings.CardKeptBonuses[i].CardName))
                {
					// Only the first matching entry counts.
					return -1 * Settings.CardKeptBonuses[i].KeptBonus;
                }
            }
        }

		return 0;
    }

    /// <summary>
    /// Cette fonction rend le score plus faible si la distance entre la position des pions et celle du roi de l'adversaire est grande.
    /// </summary>
    /// <param name="aBoardState"></param>
    /// <param name="aAIPlayer"></param>
    /// <returns></returns>
	public int EvaluatePawnDistancePenalty(BoardState aBoardState, PlayerState aAIPlayer)
    {
		int tReturnValue = 0;
		Pawn tOpponentKingPawn = null;

        // The loop also swaps aAIPlayer for this board's own instance, so pawn lookups use this
        // state.
        foreach (PlayerState tState in aBoardState.Players)
        {
			//Ce n'est pas l'AI 
			if(tState.Player.GUID != aAIPlayer.Player.GUID)
            {
				//Si le roi n'est plus un pion mort on ignore le calcul
				if (!tState.PlayerPawns.Contains(tState.KingPawn))
                {
					// If any opponent has lost its king, the term is dropped entirely.
					return 0;
                }

				tOpponentKingPawn = tState.KingPawn;
            }
            else
            {
				//Récupération du playerstate 
				aAIPlayer = tState;
            }
        }

        if (tOpponentKingPawn == null)
        {
			return 0;
        }
		UnityEngine.Vector2 tOpponentKingPosition = aBoardState.GetPawnPosition(tOpponentKingPawn);

		//Calcul du malus/bonus des pions par rapport au roi adverse.
		foreach(Pawn tPawn in aAIPlayer.PlayerPawns)
        {
			// The king is left out, so only the supporting pawns are pulled toward the enemy king.
			if(!tPawn.IsKingPawn)
				tReturnValue -= BoardState.CalculateDistanceToPosition(aBoardState.GetPawnPosition(tPawn), tOpponentKingPosition) * Settings.PawnDistanceFromKingPenalty;
		}

		return tReturnValue;
    }


	/// <summary>
	/// Cette fonction rend le score plus faible si le roi s'éloigne du temple adverse.
	/// </summary>
	/// <param name="aBoardState"></param>
	/// <param name="aAIPlayer"></param>
	/// <returns></returns>
	private int EvaluateKingApproachingOpponentTemple(BoardState aBoardState, PlayerState aAIPlayer)
	{
		if (aAIPlayer.PlayerPawns.Contains(aAIPlayer.KingPawn))
        {
			UnityEngine.Vector2 tOpponentTemple = (!aAIPlayer.IsInverseSide) ? new UnityEngine.Vector2(2, 4) : new UnityEngine.Vector2(2, 0);
			// Each square of distance from the temple costs KingFarFromEndReduction.
			return -BoardState.CalculateDistanceToPosition(aBoardState.GetPawnPosition(aAIPlayer.KingPawn), tOpponentTemple) * Settings.KingFarFromEndReduction;
		}
			
		return 0;
	}

	public int EvaluateKingCheckmateFirstTurn(BoardState aBoardState, PlayerState aAIPlayer, MinimaxNode aNode)
    {
		// The cast assumes the AI player's agent is an OnitamaAIAgent; any other agent type throws
		// here.
		var tPlayerAgent = (OnitamaAIAgent)aAIPlayer.Player.Agent;
			
		// The penalty applies only to positions one move from the root, where the AI's own king
		// can be taken next turn.
		if (aAIPlayer.PlayerPawns.Contains(aAIPlayer.KingPawn) && tPlayerAgent.Tree.Root.ChildNodes.Contains(aNode) && aBoardState.CanPawnGetKilledByEnemy(aAIPlayer.KingPawn))
        {
			return -Settings.KingCheckmateFirstMovePenalty;
        }

		return 0;
    }

    public override int GetLosingThreshold()
    {
        return Settings.LosingThreshold;
    }
}
