/*
 * Plays the first-boot tutorial through scripted clicks and board taps, checking which step it has
 * reached. BootIntoTutorial is the shared start: it accepts the tutorial offer and waits for the
 * Welcome step. One test plays every step to the end and checks that completion is saved. The
 * other checks that wrong pawns and cards leave the step unchanged.
 */
using System;
using System.IO;
using System.Linq;
using Host;
using LorvaTor.TutorialModule;
using Xunit;

public class TutorialTests : GameDriver
{
	static Tutorial Tutorial => TutorialManager.Instance.CurrentTutorial;
	/// <summary>
	/// This reads through CurrentTutorial on each access, so it always gives the live step.
	/// </summary>
	static string Step => Tutorial.CurrentStep.TutorialStepName;

	// A first boot, the tutorial offer accepted, until the tutorial shows its first step.
	void BootIntoTutorial()
	{
		Boot(null, false);
		// The wait gives the tutorial time to reach its first step before the asserts.
		Run("click GenericPopup DefaultYesButton", "wait 12");
		Assert.True(Tutorial.TutorialIsOngoing);
		Assert.Equal("Welcome", Step);
	}

	[Fact]
	public void TheTutorialRunsToItsEndAndBackToTheMenu()
	{
		BootIntoTutorial();
		Run("click TutorialScreen OnTextBoxButtonTriggeredHandler", "wait 6");
		Assert.Equal("SelectPawn", Step);
		// Selecting the pawn, the second card and a target square moves the tutorial through its
		// selection steps to CapturePawn.
		Run("tap 1 0", "click HUDScreen OnSecondCardClicked", "tap 1 2", "wait 6");
		Assert.Equal("CapturePawn", Step);
		Run("tap 1 2", "tap 2 3", "wait 6");

		Assert.False(TutorialManager.Instance.IsTutorialActive());
		Assert.True(Configuration.Profile.IsTutorialCompleted);
		// The file on disk is checked too, so completion must be saved, not only set in memory.
		Assert.Contains("\"IsTutorialCompleted\": true", File.ReadAllText(Path.Combine(UnityEngine.Application.persistentDataPath, "OnitamaConfiguration.json")));
		Run("click ResultScreen OnNoButtonTrigger", "wait 5");
		Assert.True(Shown(EScreen.MainMenuScreen));
	}

	[Fact]
	public void AnotherPawnOrCardDoesNotAdvanceIt()
	{
		BootIntoTutorial();
		Run("click TutorialScreen OnTextBoxButtonTriggeredHandler", "wait 6");
		// Tapping other squares must leave the step at SelectPawn.
		Run("tap 0 0", "tap 2 0", "wait 1");
		Assert.Equal("SelectPawn", Step);
		Run("tap 1 0", "click HUDScreen OnFirstCardClicked", "wait 1");
		Assert.Equal("SelectCard", Step);
		// Switching cards keeps the step at SelectCard until a square is tapped, and the selected
		// card must end up as tiger.
		Run("click HUDScreen OnSecondCardClicked", "click HUDScreen OnFirstCardClicked", "tap 1 1", "wait 1");
		Assert.Equal("SelectSquare", Step);
		Assert.Equal("tiger", Board.CurrentPlayer.SelectedCard.CardID);
	}
}
