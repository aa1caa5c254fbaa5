/*
 * One node of a minimax game tree: it holds a board state, the move that led to it, whether it
 * maximises or minimises, and its depth. A leaf's value comes from the BoardStateEvaluator, scored
 * for the AI player, and is cached after the first read. GetValue recurses over all children,
 * passing its running best down as the pruning bound, and returns the best value with every child
 * tied at it; GetValueFromChildRange does the same over a slice of the children so callers can
 * split the root's work. Both store their result in LastRecordedValue.
 */
using System.Collections.Generic;
using UnityEngine;

using UnityEngine.Assertions;
using UnityEngine.UI;
using Eppy;

public class MinimaxNode
{

	/// <summary>
	/// Becomes true on the first LeafValue read; later reads reuse m_LeafValue without calling the
	/// evaluator again.
	/// </summary>
	private bool HasBeenEvaluated;
	private int m_LeafValue;

	public int? LastRecordedValue;
	public MinimaxNode ParentNode;

	private PlayerState AIPlayer;
	private BoardStateEvaluator Evaluator;

	public List<MinimaxNode> ChildNodes = new List<MinimaxNode>();

	public MinimaxNode( BoardState aBoardState
	                  , bool aIsMaxNode
	                  , PlayerMove aMove
	                  , BoardStateEvaluator aBoardStateEvaluator
	                  , PlayerState aPlayer
	                  , MinimaxNode aParentNode
	                  , int aDepth )
	{
		AIPlayer = aPlayer;
		Evaluator = aBoardStateEvaluator;
		BoardState = aBoardState;
		IsMaxNode = aIsMaxNode;
		Move = aMove;
		Depth = aDepth;
		ParentNode = aParentNode;
	}

	public bool IsMaxNode { get; private set; }

	public int LeafValue
	{
		get
		{
			if ( !HasBeenEvaluated )
			{
				m_LeafValue = Evaluator.EvaluateBoardState( BoardState, AIPlayer, this );
				LastRecordedValue = m_LeafValue;
				HasBeenEvaluated = true;
			}
			return m_LeafValue;
		}
	}

	public BoardState BoardState { get; private set; }

	public PlayerMove Move { get; private set; }

	public int Depth { get; private set; }

	public void AddNode(MinimaxNode aNodeToAdd)
	{
		ChildNodes.Add( aNodeToAdd );
	}

	public Tuple<int, List<MinimaxNode> > GetValueFromChildRange( Tuple<int, int> aRange, float aPruningBestValue )
	{
		if ( ChildNodes.Count == 0 )
			return new Tuple<int, List<MinimaxNode> >( LeafValue, new List<MinimaxNode> { this } );

		List<MinimaxNode> lBestNodes = new List<MinimaxNode>();
		// Starts at the worst value for this side, -9999999 for a max node and +9999999 for a min
		// node, so the first real child result replaces it.
		int lBestValue = (IsMaxNode? -1: 1) * 9999999;

		for ( int i = aRange.Item1; i < aRange.Item2; i++ )
		{
			MinimaxNode lChild = ChildNodes[i];

			if( IsMaxNode )
			{
				// Cutoff: a max node whose best already exceeds the bound from its min parent
				// cannot be picked by that parent, so the remaining children are skipped. Example:
				// parent's best is 5, this node has reached 7, so it stops. The test is strict, so
				// equal values keep searching and ties are still gathered.
				if ( lBestValue > aPruningBestValue )
					break;
			}
			else
			{
				if ( lBestValue < aPruningBestValue )
					break;
			}

			// The child receives this node's running best as its own cutoff bound.
			var	lNodeResult = lChild.GetValue( lBestValue ).Item1;

			// Equal results are collected so the caller can choose among equally scored moves.
			if ( lNodeResult == lBestValue )
			{
				lBestNodes.Add( lChild );
			}
			else if ( IsMaxNode )
			{
				if ( lNodeResult > lBestValue )
				{
					lBestNodes.Clear();
					lBestNodes.Add( lChild );
					lBestValue = lNodeResult;
				}
			}
			else
			{
				if ( lNodeResult < lBestValue )
				{
					lBestNodes.Clear();
					lBestNodes.Add( lChild );
					lBestValue = lNodeResult;
				}
			}
		}

		LastRecordedValue = lBestValue;

		return new Tuple<int, List<MinimaxNode> >( lBestValue, lBestNodes );
	}

	public Tuple<int, List<MinimaxNode> > GetValue( float aPruningBestValue )
	{
		if ( ChildNodes.Count == 0 )
			return new Tuple<int, List<MinimaxNode> >( LeafValue, new List<MinimaxNode> { this } );

		List<MinimaxNode> lBestNodes = new List<MinimaxNode>();
		int lBestValue = (IsMaxNode? -1: 1) * 9999999;

		foreach ( var lChild in ChildNodes )
		{
			if ( IsMaxNode )
			{
				if ( lBestValue > aPruningBestValue )
					break;
			}
			else
			{
				if ( lBestValue < aPruningBestValue )
					break;
			}

			var	lNodeResult = lChild.GetValue(lBestValue).Item1;

			if ( lNodeResult == lBestValue )
			{
				lBestNodes.Add( lChild );
				continue;
			}
			if ( IsMaxNode )
			{
				if ( lNodeResult > lBestValue )
				{
					lBestNodes.Clear();
					lBestNodes.Add( lChild );
					lBestValue = lNodeResult;
				}
			}
			else
			{
				if ( lNodeResult < lBestValue )
				{
					lBestNodes.Clear();
					lBestNodes.Add( lChild );
					lBestValue = lNodeResult;
				}
			}
		}

		LastRecordedValue = lBestValue;

		return new Tuple<int, List<MinimaxNode> >( lBestValue, lBestNodes );
	}

	public bool IsLeafNode()
	{
		return ChildNodes.Count == 0;
	}

	/// <summary>
	/// Collects leaves depth-first in child order; a node without children returns a list holding
	/// only itself.
	/// </summary>
	public List<MinimaxNode> GetLeafNodes()
	{
		List<MinimaxNode> lLeafList = new List<MinimaxNode>();

		if ( IsLeafNode() )
		{
			lLeafList.Add( this );
		}
		else
		{
			int lNbChilds = ChildNodes.Count;

			for ( int i = 0; i < lNbChilds; i++ )
				lLeafList.AddRange( ChildNodes[i].GetLeafNodes() );
		}
		return lLeafList;
	}
}
