/*
 * Runs the computer opponent's turn. Play checks that a game has started and no tutorial is
 * active, then starts a coroutine on GameManager that builds a MinimaxTree on one worker thread,
 * scores the root's children on two more threads, and polls their done flags at each end of frame.
 * The tied best moves of the better half, or of both halves when they score the same, go through
 * GetSmartBestNodeChoice, and once at least 1.5 seconds have passed since the start the chosen
 * move is queued on the game flow. Stop aborts the threads and the coroutine, and each start calls
 * it first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Eppy;
using LorvaTor;
using LorvaTor.EltaVio;
using LorvaTor.LoggerModule;
using LorvaTor.TutorialModule;
using System.Threading;
using System.Linq;
using Logger = LorvaTor.LoggerModule.Logger;

public class OnitamaAIAgent : AiAgent
{
    /// <summary>
    /// Minimum seconds per turn, measured from StartTime: a search done at 0.4 s waits 1.1 s more.
    /// </summary>
    private const float AI_MINIMUM_TIME = 1.5f;

	public MinimaxTree Tree { get; private set; }

	public AISettings Settings { get; private set;}

	private float m_MovePts = 0f;

	private float StartTime;

	/// <summary>
	/// Each holds one evaluation thread's best value and the nodes tied at it; written on worker
	/// threads and read by the coroutine once both done flags are set.
	/// </summary>
	private Tuple<int, List<MinimaxNode>> m_MoveThreadFirstHalf;
	private Tuple<int, List<MinimaxNode>> m_MoveThreadSecondHalf;

	/// <summary>
	/// Keys 1, 2 and 3 are tree creation and the two evaluation halves; each thread sets its bool
	/// to true when it ends, even after a caught exception.
	/// </summary>
	private Dictionary<int, Tuple<Thread, bool>> m_ThreadList = new Dictionary<int, Tuple<Thread, bool>>();

	private BoardStateEvaluator m_Evaluator;

	public OnitamaAIAgent(Player aOwner, EAILevel aAILevel ) : base(aOwner)
	{
		Settings = OnitamaApplicationManager.Instance.AIMap.GetAISettings ( aAILevel );
		m_Evaluator = Settings.GetBoardStateEvaluatorInstance( Settings );
	}

	UnityEngine.Coroutine Move_Coroutine = null;

    public override void Play()
    {
		if ( !GameManager.Instance.CurrentGame || !GameManager.Instance.CurrentGame.GameFlow.IsGameStarted )
		{
			Logger.Log ( "ERROR: Onitama AI Agent was asked to play when game NOT started. ", Color.red );
			return;
		}
		
		// During a tutorial the AI does not search on its own; PlayUsingTutorialMove queues a
		// given move or falls back to the search.
		if ( TutorialManager.Instance.IsTutorialActive() )
			return;

		Logger.Log ( "AI is playing", ELogType.AI );

		StartAIAlgorithm ();
    }

	public void Stop()
	{
		foreach ( var lThread in m_ThreadList.Keys )
		{
			m_ThreadList[lThread].Item1.Abort ();
		}
		m_ThreadList.Clear ();

		if (Move_Coroutine != null) 
		{
			GameManager.Instance.StopCoroutine ( Move_Coroutine );
			Move_Coroutine = null;
		}
	}

	public void PlayUsingTutorialMove( PlayerMove aMove )
	{
		if ( aMove != null )
			GameManager.Instance.CurrentGame.GameFlow.AddPlayerMoveToQueue ( aMove );
		else
			StartAIAlgorithm ();
	}

	private void StartAIAlgorithm()
	{
		// StartTime anchors the minimum turn time checked before the move is sent.
		StartTime = Time.time;

		// Only one search runs at a time; a new request cancels the old one, threads included.
		Stop ();

		Move_Coroutine = GameManager.Instance.StartCoroutine( RunAIMinimax_Coroutine() );
	}

    public void ExecuteBestMove(PlayerMove aMove)
    {
		Logger.Log ( "AI Triggers movement", ELogType.AI );
		if ( GameManager.Instance.CurrentGame )
			GameManager.Instance.CurrentGame.GameFlow.AddPlayerMoveToQueue ( aMove );
	}

	private IEnumerator RunAIMinimax_Coroutine()
	{
		var lWaitFrame = new WaitForEndOfFrame ();

		// Waits one end of frame before creating the threads.
		yield return lWaitFrame;

		m_ThreadList.Clear ();
		m_ThreadList.Add ( 1, new Tuple<Thread, bool> ( new Thread ( Thread_TreeCreation ), false ) );
		m_ThreadList.Add ( 2, new Tuple<Thread, bool> ( new Thread ( Thread_TreeEvaluationFirstHalf ), false ) );
		m_ThreadList.Add ( 3, new Tuple<Thread, bool> ( new Thread ( Thread_TreeEvaluationSecondHalf ), false ) );

		m_ThreadList[1].Item1.Start ();

		// Polls once per frame so the main thread keeps rendering while the tree is built.
		while ( !m_ThreadList[1].Item2 )
			yield return lWaitFrame;

		Logger.Log ( "Finished Creating tree", ELogType.AI );

		m_ThreadList[1].Item1.Abort ();

		m_ThreadList[2].Item1.Start ();
		m_ThreadList[3].Item1.Start ();

		while ( !m_ThreadList[2].Item2 || !m_ThreadList[3].Item2 )
			yield return lWaitFrame;

		Logger.Log ( "Finished Evaluating tree nodes", ELogType.AI );

		foreach ( var lThreadPair in m_ThreadList.Values )
			lThreadPair.Item1.Abort ();

		List<MinimaxNode> lBestMoves = new List<MinimaxNode> ();
		// Equal values merge both tie lists; otherwise the higher value wins, e.g. 12 against 8
		// keeps only the first half's nodes, since the root is a max node for the AI.
		if ( m_MoveThreadFirstHalf.Item1 == m_MoveThreadSecondHalf.Item1 )
		{
			lBestMoves.AddRange( m_MoveThreadFirstHalf.Item2 );
			lBestMoves.AddRange( m_MoveThreadSecondHalf.Item2 );
		}
		else if ( m_MoveThreadFirstHalf.Item1 > m_MoveThreadSecondHalf.Item1 )
		{
			lBestMoves.AddRange( m_MoveThreadFirstHalf.Item2 );
		}
		else
		{
			lBestMoves.AddRange( m_MoveThreadSecondHalf.Item2 );
		}

		var bestMove = Tree.GetSmartBestNodeChoice( lBestMoves ).Move;

		if ( Time.time - StartTime < AI_MINIMUM_TIME )
			yield return new WaitForSeconds ( Mathf.Max ( 0f, AI_MINIMUM_TIME - ( Time.time - StartTime ) ) );

		Logger.Log ( Mathf.Max ( m_MoveThreadFirstHalf.Item1, m_MoveThreadSecondHalf.Item1 )
		             + ": AI used " + bestMove.CardUsed + " card by moving pawn from position " + bestMove.InitialPosition + " to position " + bestMove.TargetPosition
		           , ELogType.AI );

		ExecuteBestMove ( bestMove );
		Logger.Log ( "Ending AI coroutine", ELogType.AI );
		Move_Coroutine = null;
    }

	private void Thread_TreeCreation()
	{
		try
		{
			// The board's current player at this moment is passed as the AI player the tree scores
			// for.
			Tree = new MinimaxTree ( GameManager.Instance.CurrentGame.Board.State
			                             , GameManager.Instance.CurrentGame.Board.State.CurrentPlayer
			                             , m_Evaluator );

			int lDepthIncrease = 0;
			// With 2 or fewer pawns left on the whole board, the search goes
			// Settings.DepthIncrease plies deeper.
			if ( GameManager.Instance.CurrentGame.Board.State.Players.Sum ( p => p.PlayerPawns.Count )  <= 2 )
				lDepthIncrease = Settings.DepthIncrease;

			Tree.CalculateTreeDepths ( Settings.Depth + lDepthIncrease );
		}
		catch ( System.Exception e )
		{
			Logger.Log ( "THREAD CRASH -- While doing tree creation!!!\n" + e.Message, ELogType.AI );
		}

		// Set outside the try so the coroutine stops waiting even when creation threw.
		m_ThreadList[1].Item2 = true;
	}

	private void Thread_TreeEvaluationFirstHalf()
	{
		try
		{
			// Thread 2 scores the first half of the root's children; thread 3 takes the rest,
			// remainder included.
			m_MoveThreadFirstHalf = Tree.GetBestNodes( 2, 0 );
		}
		catch ( System.Exception e )
		{
			Logger.Log ( "THREAD CRASH -- While Thread_TreeEvaluationFirstHalf!!!\n" + e.Message, ELogType.AI );
		}

		m_ThreadList[2].Item2 = true;
	}

	private void Thread_TreeEvaluationSecondHalf()
	{
		try
		{
			m_MoveThreadSecondHalf = Tree.GetBestNodes( 2, 1 );
		}
		catch ( System.Exception e )
		{
			Logger.Log ( "THREAD CRASH -- While Thread_TreeEvaluationSecondHalf!!!\n" + e.Message, ELogType.AI );
		}

		m_ThreadList[3].Item2 = true;
	}
}
