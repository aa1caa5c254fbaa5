/*
 * Base for AI scorers: subclasses rate a board for a player at a minimax node and set a losing
 * threshold.
 */
using UnityEngine;

public abstract class BoardStateEvaluator
{
    public AISettings Settings;

    public abstract int GetLosingThreshold();

    public BoardStateEvaluator(AISettings aAISettings)
    {
        Settings = aAISettings;
    }

    public abstract int EvaluateBoardState(BoardState aBoardState, PlayerState aAIPlayer, MinimaxNode aNode);
}
