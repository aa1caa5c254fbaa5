using System;
using System.IO;
using System.Linq;
using AsmodeeNet.Foundation;
using com.zenmerix.async;
using Host;
using LorvaTor.EltaVio;
using RentaBex.PlayReal.Game.Domain.GameState.Events;
using RentaBex.PlayReal.Plugin.Domain.GameState;
using UnityEngine;
using Xunit;

public class OnlineTests : GameDriver
{
	static RentaBex.PlayReal.Plugin.Network.ServerConnectionHandler Handler => AsmodeeManager.Instance.ServerConnection;
	static AsyncConnection Server => Handler.ServerConnection;

	static byte[] Write(GameStateBase aState)
	{
		MemoryStream lStream = new MemoryStream();
		Server.GameDataModel.Serialize(lStream, aState);
		return lStream.ToArray();
	}

	static GameStateBase Read(byte[] aData) =>
		(GameStateBase)Server.GameDataModel.Deserialize(new MemoryStream(aData), new GameStateBase(), typeof(GameStateBase));

	// Game aId as the server last reported it to bob.
	static StatusReport BobsReport(long aId) => Server.OpponentReceived.OfType<GameStatusReportRequest>().Last(r => r.report.game_id == aId).report;

	// Boots, registers alice (bob is an account that is not online), and creates an online game from the browser.
	int BootAndCreateGame()
	{
		int lBob = BootAndBrowse();
		Run("click ServerBrowserScreen OnCreateOnlineGameTriggered", "wait 2",
			"click OnlineGameScreen OnGameNameChanged Dojo", "click OnlineGameScreen OnCreateGameButtonTriggered", "wait 1");
		return lBob;
	}

	// Alice's game from the browser, started when bob joins; returns bob's user id and the game's id.
	(int Bob, long Id) StartOnlineGame()
	{
		int lBob = BootAndCreateGame();
		long lId = Handler.Persistence.CurrentGameDetails.game_id;
		Server.OpponentJoins(lBob);
		WaitForOnlineGame();
		return (lBob, lId);
	}

	// Boots, registers alice, adds the account bob, and opens the server browser; returns bob's user id.
	int BootAndBrowse()
	{
		Boot();
		Run("click MainMenuScreen OnOnlineTriggered", "wait 1",
			"click LoginScreen OnRegisterButtonTriggered", "wait 1", "click RegisterScreen OnUsernameModified alice",
			"click RegisterScreen OnEmailModified alice@example.com", "click RegisterScreen OnPasswordModified secret",
			"click RegisterScreen OnPasswordConfirmationModified secret", "click RegisterScreen OnRegisterButtonTriggerd", "wait 2");
		Accounts lAccounts = Accounts.Load();
		lAccounts.All.Add(new Account { UserId = lAccounts.NextUserId, LoginName = "bob" });
		lAccounts.NextUserId++;
		lAccounts.Save();
		Run("click MainMenuScreen OnOnlineTriggered", "wait 2");
		return lAccounts.NextUserId - 1;
	}

	// Bob's move as his client would send it: the state the server last sent him, read and written back through SoldeLix.
	static void BobPlays(int aBob, Action aAfterSending = null)
	{
		PlayerState lBob = Board.Players.First(p => !p.IsMe);
		var lMove = StudentMove(lBob);
		int lBobId = Game.GameInfo.GetLocalIDWithPlayer(lBob.Player), lAliceId = Handler.MyLocalId;
		// Before any move the server has no state yet: bob's client starts from the one both clients set up.
		GameStateBase lState = Read(BobsReport(Game.GameInfo.GameID).data ?? Write(Game.GameInfo.GameState.Base));
		lState.Events = lState.Events ?? new System.Collections.Generic.List<RentaBex.PlayReal.Plugin.Domain.GameState.IEvent>();
		lState.Events.Add(new MovePawn(lBobId, (int)lMove.From.x, (int)lMove.From.y, (int)lMove.To.x, (int)lMove.To.y, lBob.Cards[lMove.Card].CardID));
		lState.Events.Add(new PlayerChange(lAliceId, lAliceId));
		// As his client's EndTurn sends it: the next player leads NextPlayers.
		lState.NextPlayers = new System.Collections.Generic.List<int> { lAliceId, lBobId };
		int lCount = Game.GameFlow.Moves.Count;
		Server.OpponentSends(aBob, Game.GameInfo.GameID, Write(lState), new System.Collections.Generic.List<int> { lAliceId, lBobId });
		aAfterSending?.Invoke();
		WaitUntil(() => Game.GameFlow.Moves.Count == lCount + 1 && !Game.GameInfo.GameState.IsThereWaitingEvent() && Game.GameFlow.State == GameFlow.EGameFlowState.WaitingForNextEvent);
		Assert.Equal(lBob.PlayerColor, Board.GetPawnAtPosition(lMove.To).Color);
	}

	// Alice's move with the first of her cards that moves a pawn, as she would make it; returns where it went.
	static Vector2 AlicePlays(bool aWait = true)
	{
		var lMove = StudentMove(Board.CurrentPlayer);
		Play(lMove);
		if (aWait)
			WaitUntil(() => !Board.CurrentPlayer.IsMe && Game.GameFlow.State == GameFlow.EGameFlowState.WaitingForNextEvent);
		return lMove.To;
	}

	static string BoardText()
	{
		TextWriter lOut = Program.Out;
		Program.Out = new StringWriter();
		Program.Run("board");
		string lText = Program.Out.ToString();
		Program.Out = lOut;
		return lText;
	}

	static void WaitForOnlineGame() => WaitUntil(() => Game != null && Game.GameFlow != null && Game.GameFlow.IsGameStarted && Game.GameFlow.State == GameFlow.EGameFlowState.WaitingForNextEvent);

	[Fact]
	public void CreatedGameIsListedAndStartsWhenAnOpponentJoinsThenMovesTravelBothWaysAndForfeitEndsIt()
	{
		int lBob = BootAndCreateGame();
		Assert.True(Shown(EScreen.LobbyScreen));
		long lId = Handler.Persistence.CurrentGameDetails.game_id;
		Assert.Contains(Handler.GameList, g => g.game_id == lId && g.configuration.name == "Dojo");

		Server.OpponentJoins(lBob);
		WaitForOnlineGame();
		Assert.True(Game.GameInfo.IsOnline);
		if (!Board.CurrentPlayer.IsMe)
			BobPlays(lBob);

		// Alice's move reaches bob as the game state.
		Vector2 lTo = AlicePlays();
		MovePawn lSent = Read(BobsReport(lId).data).Events.OfType<MovePawn>().Last();
		Assert.Equal(((int)lTo.x, (int)lTo.y, Handler.MyLocalId), (lSent.EndXPos, lSent.EndYPos, lSent.PlayerLocalId));

		// Bob's move comes back and is played.
		BobPlays(lBob);
		Assert.True(Board.CurrentPlayer.IsMe);

		// Alice forfeits: the game ends on the server, bob is told, alice is back on the menu.
		Run("click OptionScreen OnForfeitButtonTriggered", "click GenericPopup DefaultYesButton");
		WaitUntil(() => Shown(EScreen.MainMenuScreen));
		Assert.Contains(Server.OpponentReceived.OfType<GameForfeitedRequest>(), f => f.game_id == lId && f.player_id == Handler.MyLocalId);
		Assert.DoesNotContain("Exception", m_Out.ToString());
	}

	[Fact]
	public void ChatLinesGoBothWaysAndAFriendIsListedThenRemoved()
	{
		int lBob = BootAndCreateGame();
		Server.OpponentJoins(lBob);
		// In the lobby, while the game counts down to its start.
		Run("click ChatScreen OpenChatScreen", "wait 0.5", "type ChatScreen MessageInputField hello bob", "click ChatScreen OnSendMessageButtonTriggered", "wait 0.5");
		Assert.Contains(Server.OpponentReceived.OfType<MulticastChatRequest>(), c => c.entry.text == "hello bob" && c.entry.from == "alice");
		Server.OpponentChats(lBob, AsyncConnection.LOBBY_CHAT, "hi alice");
		Run("wait 0.5", "show ChatScreen", "click LobbyScreen OnAddFriendButtonClicked", "wait 0.5");
		Assert.Contains("OtherUserChatText: hi alice", m_Out.ToString());
		Assert.Contains(Handler.FriendList, p => p.DowPlayer.w_w_w_id == lBob && p.DowPlayer.name == "bob");

		Handler.RemoveFriend(lBob);
		Run("wait 1");
		Assert.DoesNotContain(Handler.FriendList, p => p.DowPlayer.w_w_w_id == lBob);
		Assert.DoesNotContain("Exception", m_Out.ToString());
	}

	// An open game as bob's client makes it: five cards dealt, bob (player 1) first.
	static GameConfiguration BobsGame(string aName, bool aIsRematch = false)
	{
		OnitamaGameInfo lInfo = new OnitamaGameInfo { IsOnline = true };
		lInfo.SetupNewGameInfo();
		GameConfigurationData lData = new GameConfigurationData { GameInfoData = lInfo.GetGameInfoByteData(), PlayerOrder = new[] { 1, 2 }, UsedDLCs = new int[0], IsRematch = aIsRematch };
		return new GameConfiguration { name = aName, timeout = 900, max_players = 2, first_player = 1, data = ByteConverter.ObjectToByteArray(lData) };
	}

	// Bob's game giving each player a minute, joined from the browser; bob (player 1) is to play first. Returns its id.
	static long JoinBobsBlitz(int aBob)
	{
		GameConfiguration lConfiguration = BobsGame("Blitz");
		lConfiguration.timeout = 60;
		return JoinBobsGame(aBob, lConfiguration);
	}

	// Bob's open game, joined from its row in the browser; returns its id.
	static long JoinBobsGame(int aBob, GameConfiguration aGame)
	{
		long lId = Server.OpponentCreates(aBob, aGame);
		Run("wait 0.5", "click ServerBrowserGameInfo#1 OnSelectGameTriggered", "wait 0.5", "click JoinGameScreen OnJoinGameButtonTriggered");
		WaitForOnlineGame();
		return lId;
	}

	[Fact]
	public void AGameListedInTheBrowserIsJoinedFromItsRowAndStarts()
	{
		int lBob = BootAndBrowse();
		long lId = JoinBobsGame(lBob, BobsGame("Bob's dojo"));
		Assert.Equal((lId, true, 2), (Game.GameInfo.GameID, Game.GameInfo.IsOnline, Handler.MyLocalId));
		Assert.Equal(2, BobsReport(lId).players.Count);
		Assert.False(Board.CurrentPlayer.IsMe);
		// Bob plays first; alice, second, sees her own pawns at the bottom.
		Assert.False(Board.Players.First(p => p.IsMe).IsTopPlayer());
		Assert.DoesNotContain("Exception", m_Out.ToString());
	}

	[Fact]
	public void TheBrowserFilterMarksRankedAndShowsTheGamesOfTheChosenDeck()
	{
		int lBob = BootAndBrowse();
		// Bob's game plays the base deck, which the filter reads as the expansion's flag.
		GameConfiguration lGame = BobsGame("Bob's dojo");
		GameConfigurationData lData = ByteConverter.ByteArrayToObject<GameConfigurationData>(lGame.data);
		lData.UseBaseDeck = true;
		lGame.data = ByteConverter.ObjectToByteArray(lData);
		Server.OpponentCreates(lBob, lGame);
		Run("wait 0.5", "click ServerBrowserScreen OnFilterTriggered", "wait 1");
		GameObject lRow = Program.Find("ServerBrowserGameInfo#1").gameObject;
		ServerBrowserFilterPopupScreen lPopup = (ServerBrowserFilterPopupScreen)Program.Find("ServerBrowserFilterPopupScreen");
		Assert.Equal((false, true), (lPopup.RankedCheck.activeSelf, lPopup.RankedCross.activeSelf));
		Run("click ServerBrowserFilterPopupScreen OnRankedButtonTriggered");
		Assert.Equal((true, false), (lPopup.RankedCheck.activeSelf, lPopup.RankedCross.activeSelf));

		Run("click ServerBrowserFilterPopupScreen OnRankedButtonTriggered", "click DLCDeckPanel OnExpansionDLCTriggered", "back", "wait 1");
		Assert.True(lRow.activeSelf);
		Run("click ServerBrowserScreen OnFilterTriggered", "wait 1", "click DLCDeckPanel OnExpansionDLCTriggered", "click DLCDeckPanel OnWwwDLCTriggered", "back", "wait 1");
		Assert.False(lRow.activeSelf);
		Assert.DoesNotContain("Exception", m_Out.ToString());
	}

	[Fact]
	public void QuickMatchOpensAGameThatStartsWhenAnOpponentJoins()
	{
		int lBob = BootAndBrowse();
		Run("back", "wait 2", "click MainMenuScreen OnQuickMatchTriggered", "wait 2");
		Assert.True(Shown(EScreen.MatchmakingScreen));
		long lId = Handler.Persistence.CurrentGameDetails.game_id;
		Assert.Contains(Handler.GameList, g => g.game_id == lId && g.players.Count == 1);

		Server.OpponentJoins(lBob);
		WaitForOnlineGame();
		Assert.Equal((lId, ELaunchMethod.EQuick), (Game.GameInfo.GameID, Game.GameInfo.LaunchMethod));
		Assert.False(Shown(EScreen.MatchmakingScreen));
		Assert.DoesNotContain("Exception", m_Out.ToString());
	}

	[Fact]
	public void AnInvitationDeclinedTellsTheInviterAndOneAcceptedStarts()
	{
		int lBob = BootAndBrowse();
		long lFirst = Server.OpponentInvites(lBob, BobsGame("Duel"));
		Run("wait 0.5");
		Assert.True(Shown(EScreen.JoinGameScreen));
		Assert.DoesNotContain(Handler.GameList, g => g.game_id == lFirst);
		Run("click JoinGameScreen OnBackButtonClick", "wait 0.5");
		Assert.False(Shown(EScreen.JoinGameScreen));
		Assert.Contains(Server.OpponentReceived.OfType<InvitationAnsweredRequest>(), a => a.game_id == lFirst && !a.accept);

		long lSecond = Server.OpponentInvites(lBob, BobsGame("Duel again"));
		Run("wait 0.5", "click JoinGameScreen OnJoinGameButtonTriggered");
		WaitForOnlineGame();
		Assert.Equal((lSecond, ELaunchMethod.FriendGame), (Game.GameInfo.GameID, Game.GameInfo.LaunchMethod));
		Assert.Contains(Server.OpponentReceived.OfType<InvitationAnsweredRequest>(), a => a.game_id == lSecond && a.accept);
		Assert.DoesNotContain("Exception", m_Out.ToString());
	}

	[Fact]
	public void AFriendInvitedFromTheCreateScreenDeclinesThenAcceptsAndTheGameStarts()
	{
		int lBob = BootAndBrowse();
		Server.Online(lBob);
		Handler.AddFriend(lBob);
		// Bob, online and a friend, was the friend picked last time: the create screen picks him again.
		Configuration.OnlineGameParameters.SelectedFriendWwwId = lBob;
		Run("wait 0.5", "click ServerBrowserScreen OnCreateOnlineGameTriggered", "wait 2", "click OnlineGameScreen OnCreateGameButtonTriggered", "wait 1");
		GameDetails lFirst = Server.OpponentReceived.OfType<InvitationRequest>().Last().game;
		Server.OpponentAnswers(lBob, lFirst.game_id, false);
		Run("wait 0.5", "show GenericPopup");
		Assert.Contains("Menus/OpponentDeclinedInvitation", m_Out.ToString());
		Assert.False(Handler.IsInGame());

		// Back in the browser; a new game, bob still picked, and he accepts.
		Run("click GenericPopup DefaultYesButton", "wait 1", "click ServerBrowserScreen OnCreateOnlineGameTriggered", "wait 2",
			"click OnlineGameScreen OnCreateGameButtonTriggered", "wait 1");
		GameDetails lSecond = Server.OpponentReceived.OfType<InvitationRequest>().Last().game;
		Assert.NotEqual(lFirst.game_id, lSecond.game_id);
		Server.OpponentAnswers(lBob, lSecond.game_id, true);
		WaitForOnlineGame();
		Assert.Equal((lSecond.game_id, ELaunchMethod.EInvite), (Game.GameInfo.GameID, Game.GameInfo.LaunchMethod));
		Assert.DoesNotContain("Exception", m_Out.ToString());
	}

	[Fact]
	public void AnOpponentWhoseClockRanOutWhileTheAppWasPausedLosesAndTheAIPlaysOnForHim()
	{
		long lId = JoinBobsBlitz(BootAndBrowse());
		UnityEngine.StandIn.Engine.Broadcast("OnApplicationPause", true);
		Run("wait 61");
		UnityEngine.StandIn.Engine.Broadcast("OnApplicationPause", false);
		// Back, the server's clocks say bob ran out: alice wins, and her client ends the game on the server.
		WaitUntil(() => Shown(EScreen.ResultScreen));
		Assert.True(Game.GameInfo.OtherPlayerHasForfeited);
		Assert.DoesNotContain(Handler.StartedGamesList, g => g.game_id == lId);

		// She plays on against the AI in bob's seat: it makes bob's move.
		Run("click ResultScreen OnYesButtonTrigger");
		WaitUntil(() => Game.GameFlow.Moves.Count == 1 && Board.CurrentPlayer.IsMe && Game.GameFlow.State == GameFlow.EGameFlowState.WaitingForNextEvent);
		Assert.False(Game.GameInfo.IsOnline);
		Assert.DoesNotContain("Exception", m_Out.ToString());
	}

	[Fact]
	public void AGameResumedAfterTheOpponentsClockRanOutIsWon()
	{
		long lId = JoinBobsBlitz(BootAndBrowse());
		Run("click OptionScreen OnMainMenuButtonTriggered");
		WaitUntil(() => Shown(EScreen.MainMenuScreen) && Game == null);
		// Bob, to play, runs out of time while alice is away; back in the game, she has won.
		Run("wait 61", "click OptionScreen OnResumeGamesButtonTriggered", "wait 1", "click ResumeGamesGameInfo#1 OnSelectGameTriggered");
		WaitUntil(() => Shown(EScreen.ResultScreen));
		Assert.True(Game.GameInfo.OtherPlayerHasForfeited);
		Assert.DoesNotContain(Handler.StartedGamesList, g => g.game_id == lId);
		Assert.DoesNotContain("Exception", m_Out.ToString());
	}

	[Fact]
	public void TheOpponentLeavingTheGameIsCountedAndLosingTheNetworkQuitsToTheMenu()
	{
		(int lBob, long lId) = StartOnlineGame();
		// Bob comes to the game, leaves it (a hot leave), comes back and leaves again.
		foreach (bool lInGame in new[] { true, false, true, false })
			Server.OpponentPresence(lBob, lId, lInGame);
		Run("wait 0.5");
		Assert.Equal(2, Game.PlayerHotleaveCount);
		Assert.Equal(EPlayerPresence.Absent, Game.GameInfo.GetPlayerWithWwwId(lBob).Presence);

		// The device's network goes down: a popup says so and leads back to the menu.
		PingAnswer.Up = false;
		try
		{
			Run("wait 3", "show GenericPopup");
		}
		finally
		{
			PingAnswer.Up = true;
		}
		Assert.Contains("ErrorMsg/NoConnection", m_Out.ToString());
		Run("click GenericPopup DefaultYesButton");
		WaitUntil(() => Shown(EScreen.MainMenuScreen) && Game == null);
		Assert.DoesNotContain("Exception", m_Out.ToString());
	}

	[Fact]
	public void AStartedOnlineGameLeftForTheMenuIsResumedWithItsMoves()
	{
		(int lBob, long lId) = StartOnlineGame();
		if (Board.CurrentPlayer.IsMe)
			AlicePlays();
		else
			BobPlays(lBob);
		string lBoard = BoardText();
		Run("click OptionScreen OnMainMenuButtonTriggered");
		WaitUntil(() => Shown(EScreen.MainMenuScreen) && Game == null);

		Run("click OptionScreen OnResumeGamesButtonTriggered", "wait 1", "click ResumeGamesGameInfo#1 OnSelectGameTriggered");
		WaitForOnlineGame();
		WaitUntil(() => Game.GameFlow.Moves.Count == 1 && !Game.GameInfo.GameState.IsThereWaitingEvent() && Game.GameFlow.State == GameFlow.EGameFlowState.WaitingForNextEvent);
		Assert.Equal((lId, ELaunchMethod.resume, lBoard), (Game.GameInfo.GameID, Game.GameInfo.LaunchMethod, BoardText()));
		Assert.DoesNotContain("Exception", m_Out.ToString());
	}

	[Fact]
	public void SigningInElsewhereShowsThePopupLogsOutAndLeavesTheOnlineGame()
	{
		StartOnlineGame();
		Server.SignedInElsewhere();
		Run("wait 0.5", "show GenericPopup");
		Assert.Contains("ErrorMsg/AlreadyLoggedIn", m_Out.ToString());
		Assert.False(AsmodeeManager.Instance.IsLoggedIn());
		Run("click GenericPopup DefaultYesButton");
		WaitUntil(() => Shown(EScreen.MainMenuScreen) && Game == null);
		Assert.DoesNotContain("Exception", m_Out.ToString());
	}

	[Fact]
	public void AfterAnOnlineWinARematchAcceptedByTheOpponentStartsANewGame()
	{
		int lBob = StartOnlineGame().Bob;
		AliceWins(lBob);

		// Alice (seat 1) invites bob to the rematch; he accepts.
		Run("wait 1", "click ResultScreen OnYesButtonTrigger", "wait 0.5");
		GameDetails lRematch = Server.OpponentReceived.OfType<InvitationRequest>().Last().game;
		OnitamaGame lFirstGame = Game;
		Server.OpponentAnswers(lBob, lRematch.game_id, true);
		// Accepted, the countdown stops while the rematch is joined.
		Program.Wait(Program.FRAME_TIME);
		Assert.Equal("", ((ResultScreen)Program.Find("ResultScreen")).RematchTimer.text);
		WaitUntil(() => Game != null && Game != lFirstGame && Game.GameFlow != null && Game.GameFlow.IsGameStarted);
		Assert.Equal((lRematch.game_id, ELaunchMethod.rematch), (Game.GameInfo.GameID, Game.GameInfo.LaunchMethod));
		Assert.DoesNotContain("Exception", m_Out.ToString());
	}

	// Alice takes bob's master with the debug cheat, then any move of hers wins.
	static void AliceWins(int aBob)
	{
		if (!Board.CurrentPlayer.IsMe)
			BobPlays(aBob);
		Vector2 lMaster = Board.GetPawnPosition(Board.Players.First(p => !p.IsMe).PlayerPawns.First(p => p.IsKingPawn));
		GameFlow.InstaKillActive = true;
		Run($"tap {lMaster.x} {lMaster.y}");
		GameFlow.InstaKillActive = false;
		AlicePlays(false);
		WaitUntil(() => Shown(EScreen.ResultScreen));
	}

	[Fact]
	public void AfterAnOnlineWinTheOpponentsRematchInvitationIsAcceptedWithYes()
	{
		int lBob = BootAndBrowse();
		JoinBobsGame(lBob, BobsGame("Bob's dojo"));
		AliceWins(lBob);

		// Bob (seat 1) invites alice (seat 2) to the rematch; her Yes accepts it.
		long lRematch = Server.OpponentInvites(lBob, BobsGame("Bob's dojo", true));
		OnitamaGame lFirstGame = Game;
		Run("wait 1", "click ResultScreen OnYesButtonTrigger");
		WaitUntil(() => Game != null && Game != lFirstGame && Game.GameFlow != null && Game.GameFlow.IsGameStarted);
		Assert.Equal((lRematch, ELaunchMethod.rematch, 2), (Game.GameInfo.GameID, Game.GameInfo.LaunchMethod, Handler.MyLocalId));
		Assert.Contains(Server.OpponentReceived.OfType<InvitationAnsweredRequest>(), a => a.game_id == lRematch && a.accept);
		Assert.DoesNotContain("Exception", m_Out.ToString());
	}

	[Fact]
	public void AMoveMadeWhileTheAppIsPausedIsPlayedOnResume()
	{
		int lBob = StartOnlineGame().Bob;
		if (Board.CurrentPlayer.IsMe)
			AlicePlays();
		int lAliceId = Handler.MyLocalId;
		UnityEngine.StandIn.Engine.Broadcast("OnApplicationPause", true);
		Run("wait 0.5");
		Assert.Equal(ConnectionState.Disconnected, Server.ConnectionState);
		// Bob plays while alice is away; she comes back.
		BobPlays(lBob, () =>
		{
			Run("wait 0.5");
			UnityEngine.StandIn.Engine.Broadcast("OnApplicationPause", false);
		});
		Assert.Equal(lAliceId, Handler.MyLocalId);
		Assert.True(Board.CurrentPlayer.IsMe);
		Assert.DoesNotContain("Exception", m_Out.ToString());
	}

	[Fact]
	public void BroughtBackOnHisTurnThePlayerMovesOnceAndTheOpponentsNextMoveIsPlayed()
	{
		int lBob = BootAndBrowse();
		long lId = JoinBobsGame(lBob, BobsGame("Bob's dojo"));
		BobPlays(lBob);
		UnityEngine.StandIn.Engine.Broadcast("OnApplicationPause", true);
		Run("wait 0.5");
		UnityEngine.StandIn.Engine.Broadcast("OnApplicationPause", false);
		Run("wait 1");
		AlicePlays();
		// The state alice sent has bob, to play, leading NextPlayers.
		Assert.Equal(1, Read(BobsReport(lId).data).NextPlayers[0]);
		BobPlays(lBob);
		Assert.True(Board.CurrentPlayer.IsMe);
		Assert.DoesNotContain("Exception", m_Out.ToString());
	}

	[Fact]
	public void ARatedWinCountsForBothAccountsAndRanksTheWinnerFirst()
	{
		int lBob = BootAndBrowse();
		GameConfiguration lRated = BobsGame("Bob's dojo");
		lRated.rated = true;
		JoinBobsGame(lBob, lRated);
		double lBeforeWin = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds();
		AliceWins(lBob);
		// The profile saved with the win is stamped with the time.
		Assert.InRange(Configuration.Profile.LastSaveTime, lBeforeWin, DateTimeOffset.UtcNow.ToUnixTimeMilliseconds());
		Run("wait 1", "click ResultScreen OnNoButtonTrigger", "wait 3", "click MainMenuScreen OnLeaderboardTriggered", "wait 3", "show LeaderboardScreen");
		Accounts lAccounts = Accounts.Load();
		Account lAlice = lAccounts.FindByName("alice"), lBobsAccount = lAccounts.Find(lBob);
		Assert.Equal((1, 1), (lAlice.NbGames, lBobsAccount.NbGames));
		Assert.True(lAlice.Score > lBobsAccount.Score);
		string lShown = m_Out.ToString();
		string[] lNames = lShown.Substring(lShown.LastIndexOf("LeaderboardScreen(Clone)")).Split('\n').Where(l => l.Contains("NameText")).Select(l => l.Trim()).ToArray();
		Assert.Equal(new[] { "NameText: alice", "NameText: bob" }, lNames);
		Assert.DoesNotContain("Exception", lShown);
	}
}
