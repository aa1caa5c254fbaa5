using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using Host;
using UnityEngine;
using Xunit;

// The engine stand-in is one static world: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>What the tests share: the start program booted on a save folder of their own, driven by its commands.</summary>
public abstract class GameDriver
{
	protected readonly StringWriter m_Out = new StringWriter();

	protected static BaseConfiguration Configuration => OnitamaApplicationManager.Instance.Configuration;
	protected static OnitamaGame Game => GameManager.Instance.CurrentGame;
	protected static BoardState Board => Game.Board.State;

	protected static string NewFolder() => Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "game-" + Guid.NewGuid())).FullName;

	/// <summary>Boots on aFolder (a new one when null) and runs 5 s; aToMenu then declines any tutorial offer and waits on the main menu.</summary>
	protected string Boot(string aFolder = null, bool aToMenu = true)
	{
		aFolder ??= NewFolder();
		Program.Out = m_Out;
		Program.Boot(Program.DataFolder(), aFolder);
		Run("wait 5");
		if (aToMenu)
		{
			if (Shown(EScreen.GenericPopup))
				Run("click GenericPopup DefaultNoButton");
			Run("wait 2");
		}
		return aFolder;
	}

	protected static void Run(params string[] aLines)
	{
		foreach (string lLine in aLines)
			Program.Run(lLine);
	}

	protected static bool Shown(EScreen aScreen) => Program.ShownScreens().Any(s => s.ScreenEnumValue == aScreen);

	/// <summary>Runs the game until aDone holds; the AI thinks on threads, in real time.</summary>
	protected static void WaitUntil(Func<bool> aDone)
	{
		Stopwatch lClock = Stopwatch.StartNew();
		while (!aDone())
		{
			Assert.True(lClock.Elapsed.TotalSeconds < 60, "the game did not get there");
			Program.Wait(0.1f);
		}
	}

	// Every legal move of aPlayer: card index, pawn square, target square.
	protected static List<(int Card, Vector2 From, Vector2 To)> LegalMoves(PlayerState aPlayer)
	{
		return (from i in Enumerable.Range(0, aPlayer.Cards.Count)
				from lPawn in aPlayer.PlayerPawns
				from lTarget in Board.GetAllPossiblePositions(lPawn, aPlayer.Cards[i])
				select (i, Board.GetPawnPosition(lPawn), lTarget)).ToList();
	}

	// A student's move of aPlayer, that keeps the master home.
	protected static (int Card, Vector2 From, Vector2 To) StudentMove(PlayerState aPlayer) => LegalMoves(aPlayer).First(m => !Board.GetPawnAtPosition(m.From).IsKingPawn);

	// The user's move: the card button, then the pawn, then the square.
	protected static void Play((int Card, Vector2 From, Vector2 To) aMove)
	{
		Run(aMove.Card == 0 ? "click HUDScreen OnFirstCardClicked" : "click HUDScreen OnSecondCardClicked",
			$"tap {aMove.From.x} {aMove.From.y}", $"tap {aMove.To.x} {aMove.To.y}");
	}
}
