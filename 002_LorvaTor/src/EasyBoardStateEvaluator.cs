using System;
using System.Linq;
using LorvaTor;

/// <summary>
/// Simpler evaluator with no random factor, no temple terms and no card bonuses.
/// </summary>
public class EasyBoardStateEvaluator : BoardStateEvaluator
{
	public EasyBoardStateEvaluator(AISettings aAISettings) : base(aAISettings)
	{

	}

	public override int EvaluateBoardState(BoardState aBoardState, PlayerState aAIPlayerReference, MinimaxNode aNode)
	{
		PlayerState tVirtualAI = aBoardState.Players.First(p => p.Player.GUID == aAIPlayerReference.Player.GUID);

		// Picks only the first non-AI player, so the danger check assumes a two-player game.
		PlayerState tOpponent = aBoardState.Players.First(p => p.Player.GUID != aAIPlayerReference.Player.GUID);

		int tCurrentBoardState = 0;
		PlayerState tGameWinner = aBoardState.GetGameWinner();

		foreach (PlayerState tPlayer in aBoardState.Players)
		{
			int tMultiplicateur = (tPlayer.Player.GUID == tVirtualAI.Player.GUID) ? 1 : -1;
			//Si le player à gagner 
			tCurrentBoardState += ((tGameWinner == tPlayer) ? tMultiplicateur * Settings.WinGameValue : 0);

			tCurrentBoardState += EvaluatePawnsAdvantage(tPlayer, tMultiplicateur);
		}

		//Pénalité de distance entre le pion et le roi
		if (Settings.PawnDistanceFromKingPenalty != 0)
		{
			tCurrentBoardState += EvaluatePawnDistancePenalty(aBoardState, tVirtualAI);
		}

		// aNode.Move is passed in but not read by the check. A threatened king costs a full game
		// win.
		if(IsKingPawnInDanger(aBoardState, tVirtualAI, tOpponent, aNode.Move))
        {
			tCurrentBoardState -= Settings.WinGameValue;
        }

		return tCurrentBoardState;
	}

	/// <summary>
	/// Returns true if any opponent pawn, using any of the opponent's cards, can reach the king's
	/// square; distance 0 means the same square.
	/// </summary>
	public bool IsKingPawnInDanger(BoardState aBoardState, PlayerState aAIPlayer, PlayerState aOpponent, PlayerMove aMove)
    {
		if (aAIPlayer.PlayerPawns.Contains(aAIPlayer.KingPawn))
        {
			UnityEngine.Vector2 tKingPosition = aBoardState.GetPawnPosition(aAIPlayer.KingPawn);

			foreach (ActionCard tCard in aOpponent.Cards)
			{
				foreach (Pawn tPawn in aOpponent.PlayerPawns)
				{
					foreach (UnityEngine.Vector2 tPos in aBoardState.GetAllPossiblePositions(tPawn, tCard))
					{
						if (BoardState.CalculateDistanceToPosition(tPos, tKingPosition) == 0)
						{
							return true;
						}
					}
				}
			}
		}
		return false;
	}

	public int EvaluatePawnsAdvantage(PlayerState aPlayer, int aMultiplicator) 
	{
		if(aMultiplicator > 0)
			return aMultiplicator * Settings.OwnPawnValue * aPlayer.PlayerPawns.Count;
		else
			return aMultiplicator * Settings.OpponentPawnValue * aPlayer.PlayerPawns.Count;
	}

	/// <summary>
	/// Same formula as the stronger evaluator, but this evaluator's scoring never calls it.
	/// </summary>
	public int EvaluateEnemyKingApproachingTemple(BoardState aBoardState, PlayerState aPlayer) 
	{
		UnityEngine.Vector2 tOpponentTemple = aPlayer.IsInverseSide ? new UnityEngine.Vector2(2, 0) : new UnityEngine.Vector2(2, 4);
		return -1 * UnityEngine.Mathf.Max(0, 5 - BoardState.CalculateDistanceToPosition(aBoardState.GetPawnPosition(aPlayer.KingPawn), tOpponentTemple)) * Settings.EnnemyKingTempleDistancePenalty;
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

        foreach (PlayerState tState in aBoardState.Players)
        {
			//Ce n'est pas l'AI 
			if(tState.Player.GUID != aAIPlayer.Player.GUID)
            {
				//Si le roi n'est plus un pion mort on ignore le calcul
				if (!tState.PlayerPawns.Contains(tState.KingPawn))
                {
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
			return -BoardState.CalculateDistanceToPosition(aBoardState.GetPawnPosition(aAIPlayer.KingPawn), tOpponentTemple) * Settings.KingFarFromEndReduction;
		}
			
		return 0;
	}

    public override int GetLosingThreshold()
    {
        return Settings.LosingThreshold;
    }
}
