/*
 * Builds and searches a minimax tree of moves for one AI player. The root is a max node for the
 * current board. CalculateTreeDepths grows the tree one ply at a time by expanding every leaf
 * whose board has no winner, and each child is a copied board with one move applied and the turn
 * passed to the other player. GetBestNode, GetBestNodes and AlphaBetaGetValue score the tree;
 * GetBestNodes lets callers split the root's children across threads, and GetSmartBestNodeChoice
 * picks among tied best nodes, returning a winning move at once, dropping losing ones, then
 * choosing at random.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Assertions;
using Eppy;

public class MinimaxTree
{
	public MinimaxNode Root;
	public BoardStateEvaluator Evaluator;
	public PlayerState AIPlayer;

	/// <summary>
	/// Seeded from the current millisecond (0 to 999) and used only to break ties between equally
	/// scored moves.
	/// </summary>
	private System.Random Random;

	public MinimaxTree(BoardState aBoardState, PlayerState aAIPlayer, BoardStateEvaluator aBoardStateEvaluator)
	{
		AIPlayer = aAIPlayer;
		Evaluator = aBoardStateEvaluator;
		// The root's move has no card and player ID -1; the moves handed back to callers come from
		// child nodes.
		Root = new MinimaxNode( aBoardState
							  , true
							  , new PlayerMove( Vector2.zero, null, Vector2.zero, - 1 )
							  , Evaluator
							  , AIPlayer
							  , null
		                      , 0 );
		// Counts the plies already computed below the current root.
		Depth = 0;
		Random = new System.Random( System.DateTime.Now.Millisecond );
	}

	public int Depth { get; private set; }

	/// <summary>
	/// Re-roots the tree at one of the root's children and keeps its subtree; Depth drops by one
	/// because one computed ply is now above the root, and clearing ParentNode detaches the new
	/// root from the old tree.
	/// </summary>
	public void MoveToChild( MinimaxNode aChildNode )
	{
		if ( Root.ChildNodes.Contains( aChildNode ) )
		{
			Depth--;
			Root = aChildNode;
			aChildNode.ParentNode = null;
		}
		else
			Debug.LogWarning( "Child node given is not a child of the root element" );
	}

	public void CalculateTreeDepths(int aNumberOfDepthToCompute)
	{
		// Starts from the current Depth, so only missing plies are built: with Depth 1 and a
		// request for 3, two plies are added.
		for( int i = Depth; i < aNumberOfDepthToCompute; i++ ) 
		{
			CalculateNextDepth();
		}
	}

	public void CalculateNextDepth()
	{
		// Leaves whose board already has a winner are not expanded, so finished games stay leaves;
		// with none left, Depth is not incremented.
		var lAllLeafNodes = GetAllNonTerminalLeafNodes( Root.GetLeafNodes() );
		int lLength = lAllLeafNodes.Count;
		if ( lLength == 0 )
			return;

		for ( int i = 0 ; i < lLength ; i++ )
			CalculateNextDepthForNode( lAllLeafNodes[ i ] );

		Depth++;
	}

	public void CalculateNextDepthForNode( MinimaxNode aNode )
	{
		// Moves are generated for whoever is to move on this node's board, so plies alternate
		// between the AI and its opponent.
		var lCurrentPlayer = aNode.BoardState.CurrentPlayer;
		int lCardsCount = lCurrentPlayer.Cards.Count;

		int lPawnCount;
		int lPossibleMovesCount;
		ActionCard lCurrentCard = null;
		Pawn lCurrentPawn = null;
		for ( int i = 0; i < lCardsCount; i++ )
		{
			lCurrentCard = lCurrentPlayer.Cards[i];
			lPawnCount = lCurrentPlayer.PlayerPawns.Count;

			for ( int pawnIndex = 0 ; pawnIndex < lPawnCount ; pawnIndex++ )
			{
				lCurrentPawn = lCurrentPlayer.PlayerPawns[pawnIndex];
				var positions = aNode.BoardState.GetAllPossiblePositions(lCurrentPawn, lCurrentCard);
				lPossibleMovesCount = positions.Count;

				for ( int posIndex = 0 ; posIndex < lPossibleMovesCount ; posIndex++ )
				{
					var position = positions[posIndex];

					aNode.AddNode( CreateMinimaxNode( aNode, lCurrentPlayer, lCurrentPlayer.Cards[i]
										, lCurrentPawn, position ) );
				}
			}
		}

		// When no pawn can move with any card, one child per card is added with a null pawn and a
		// zero target, so a blocked player still gets children for its turn.
		if ( aNode.ChildNodes.Count == 0 )
			for ( int i = 0; i < lCardsCount; i++ )
				aNode.AddNode( CreateMinimaxNode( aNode, lCurrentPlayer, lCurrentPlayer.Cards[i]
				                                  , null, Vector2.zero ) );
	}

	public MinimaxNode CreateMinimaxNode( MinimaxNode aParentNode, PlayerState aCurrentPlayer, ActionCard aSelectedCard
	                                                , Pawn aSelectedPawn, Vector2 aTargetMove )
	{
		// Each child works on its own copy, so the parent's board stays unchanged.
		var lBoardState = aParentNode.BoardState.CreateCopy();

		lBoardState.MovePawn( lBoardState.CurrentPlayer, aSelectedCard, aSelectedPawn, aTargetMove );
		// Passes the turn to the first player whose GUID differs from the mover's.
		lBoardState.SetCurrentPlayerID( lBoardState.Players.IndexOf( lBoardState.Players
		                                                             .First( player=> player.Player.GUID != aCurrentPlayer.Player.GUID ) ) );

		// The AI player is matched by GUID inside the copied board, so evaluation reads the copy's
		// state.
		var lAIPlayerCopy = lBoardState.Players.First( playerCopy => playerCopy.Player.GUID == AIPlayer.Player.GUID );
		
		// Children flip between max and min. The move records the pawn's start position on the
		// parent board, the card ID, the target and the local ID of the AI player, whoever is
		// moving.
		return new MinimaxNode( lBoardState, !aParentNode.IsMaxNode
		                      , new PlayerMove( aParentNode.BoardState.GetPawnPosition(aSelectedPawn), aSelectedCard.CardID, aTargetMove
							  , GameManager.Instance.CurrentGame.GameInfo.GetLocalIDWithPlayer( lAIPlayerCopy.Player ) )
		                      , Evaluator
		                      , lAIPlayerCopy
		                      , aParentNode
		                      , aParentNode.Depth + 1
		                      );
	}

	/// <summary>
	/// Alpha-beta search: max nodes raise alpha, min nodes lower beta, and the child loop stops
	/// once beta &lt;= alpha. Example: alpha 3, beta 5, a max child returns 6, so alpha becomes 6
	/// and the loop stops, returning 6. LastRecordedValue ends up holding the last visited child's
	/// result.
	/// </summary>
	public static int AlphaBetaGetValue(MinimaxNode node, int alpha, int beta)
	{
		if ( node.ChildNodes.Count == 0 )
		{
			node.LastRecordedValue = node.LeafValue;
			return node.LeafValue;
		}

		int lChildNbr = node.ChildNodes.Count;
		if ( node.IsMaxNode )
		{
			for ( int i = 0; i < lChildNbr; i++ )	
			{
				node.LastRecordedValue = AlphaBetaGetValue( node.ChildNodes[i], alpha, beta );
				alpha = Mathf.Max( alpha, node.LastRecordedValue.Value );

				if ( beta <= alpha )
					break;
			}
			return alpha;
		}

		for ( int i = 0; i < lChildNbr; i++ )
		{
			node.LastRecordedValue = AlphaBetaGetValue( node.ChildNodes[i], alpha, beta );
			beta = Mathf.Min( beta, node.LastRecordedValue.Value );

			if ( beta <= alpha )
				break;
		}

		return beta;
	}

	public Tuple<int, MinimaxNode> GetBestNode()
	{
		// The root bound is 99999 for a max root, so the root itself only prunes after finding a
		// value above that.
		var lPossibleMaxNodes = Root.GetValue( (Root.IsMaxNode? 1: -1) * 99999 );

		// Iterates over a copy so that removing entries from Item2 does not shift this loop.
		var lBestNodes = new List<MinimaxNode>( lPossibleMaxNodes.Item2 );

		int lValuesCount = lBestNodes.Count;
		for ( int i = 0; i < lValuesCount; i++ )
		{
			MinimaxNode nextMove = lBestNodes[ i ];
			// A tied move that wins for the AI is returned at once; one that ends in the
			// opponent's win is removed only if other options remain and the shared best value is
			// below the evaluator's losing threshold.
			PlayerState lWinnerTest = nextMove.BoardState.GetGameWinner();
			if ( lWinnerTest != null )
			{
				if ( lWinnerTest.Player.GUID == AIPlayer.Player.GUID )
					return new Tuple<int, MinimaxNode> (lPossibleMaxNodes.Item1, nextMove );
				else
				{
					if ( lPossibleMaxNodes.Item2.Count > 1 )
					{
						if ( Evaluator.GetLosingThreshold() > lPossibleMaxNodes.Item1 )
							lPossibleMaxNodes.Item2.Remove( nextMove );
					}
				}
			}
		}

		// Breaks any remaining tie at random.
		return new Tuple<int, MinimaxNode>( lPossibleMaxNodes.Item1, lPossibleMaxNodes.Item2[ Random.Next( lPossibleMaxNodes.Item2.Count ) ] );
	}

	/// <summary>
	/// Splits the root's children into aNumbThreads slices; the last slice also takes the
	/// remainder. Example: 7 children, 2 threads gives [0,3) and [3,7). By default one thread
	/// takes them all.
	/// </summary>
	public Tuple<int, List<MinimaxNode> > GetBestNodes( int aNumbThreads = 1, int aThreadNumber = 0 )
	{
		int lNbObjects = Root.ChildNodes.Count;
		int lRemainder = lNbObjects % aNumbThreads;
		int lNbPerThread = lNbObjects / aNumbThreads;
		int lStartingIndex = lNbPerThread * aThreadNumber;

		// Each slice uses the same wide root bound, so slices run on different threads share no
		// pruning results.
		return Root.GetValueFromChildRange( new Tuple<int, int>( lStartingIndex
		                                                       , Mathf.Min( lNbObjects
		                                                                  , lStartingIndex + lNbPerThread + ( ( aThreadNumber == aNumbThreads - 1 )? lRemainder: 0 ) ) )
		                                  , ( Root.IsMaxNode? 1: -1 ) * 99999 );
	}

	/// <summary>
	/// Walks backwards so removing an entry does not skip the next one. For an empty list the
	/// message below is logged, then the final indexing throws ArgumentOutOfRangeException because
	/// Random.Next(0) returns 0.
	/// </summary>
	public MinimaxNode GetSmartBestNodeChoice( List<MinimaxNode> aNodeList )
	{
		int lValuesCount = aNodeList.Count;

		if ( lValuesCount == 0 )
			Debug.Log( "Test" );
		
		for ( int i = lValuesCount - 1 ; i >= 0 ; i-- )
		{
			var lNextMove = aNodeList[ i ];
			var lWin = lNextMove.BoardState.GetGameWinner();
			if ( lWin != null )
			{
				if ( lWin.Player.GUID == AIPlayer.Player.GUID )
					return lNextMove ;
				else
				{
					if ( aNodeList.Count > 1 )
					{
						int? lLastValue = aNodeList[i].LastRecordedValue;
						// Nodes without a recorded value are kept.
						if ( lLastValue.HasValue && Evaluator.GetLosingThreshold() > lLastValue.Value )
							aNodeList.Remove( lNextMove );
					}
				}
			}
		}

		return aNodeList[ Random.Next( aNodeList.Count ) ];
	}

	/// <summary>
	/// Keeps only leaves whose board has no winner yet.
	/// </summary>
	private List<MinimaxNode> GetAllNonTerminalLeafNodes( List<MinimaxNode> aLeafNodes )
	{
		return aLeafNodes.Where( ln => ln.BoardState.GetGameWinner() == null ).ToList();
	}
}
