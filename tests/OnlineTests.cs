using System;
using System.Diagnostics;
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

public class OnlineTests : IDisposable
{
	public void Dispose() => File.WriteAllText("/tmp/online2-out.txt", m_Out.ToString()); // DEBUG

	readonly StringWriter m_Out = new StringWriter();

	static RentaBex.PlayReal.Plugin.Network.ServerConnectionHandler Handler => AsmodeeManager.Instance.ServerConnection;
	static AsyncConnection Server => Handler.ServerConnection;
	static OnitamaGame Game => GameManager.Instance.CurrentGame;
	static BoardState Board => Game.Board.State;

	static void Run(params string[] aLines)
	{
		foreach (string lLine in aLines)
			Program.Run(lLine);
	}

	static void WaitUntil(Func<bool> aDone)
	{
		Stopwatch lClock = Stopwatch.StartNew();
		while (!aDone())
		{
			Assert.True(lClock.Elapsed.TotalSeconds < 60, "the game did not get there");
			Program.Wait(0.1f);
		}
	}

	static bool Shown(EScreen aScreen) => Program.ShownScreens().Any(s => s.ScreenEnumValue == aScreen);

	static GameStateBase Read(byte[] aData) =>
		(GameStateBase)Server.GameDataModel.Deserialize(new MemoryStream(aData), new GameStateBase(), typeof(GameStateBase));

	// Boots, registers alice (bob is an account that is not online), and creates an online game from the browser.
	int BootAndCreateGame()
	{
		int lBob = BootAndBrowse();
		Run("click ServerBrowserScreen OnCreateOnlineGameTriggered", "wait 2",
			"click OnlineGameScreen OnGameNameChanged Dojo", "click OnlineGameScreen OnCreateGameButtonTriggered", "wait 1");
		return lBob;
	}

	// Boots, registers alice, adds the account bob, and opens the server browser; returns bob's user id.
	int BootAndBrowse()
	{
		Program.Out = m_Out;
		Program.Boot(Program.DataFolder(), Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "online-" + Guid.NewGuid())).FullName);
		Run("wait 5", "click GenericPopup DefaultNoButton", "wait 2", "click MainMenuScreen OnOnlineTriggered", "wait 1",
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

	// Bob's move as his client would send it: the server's state, read and written back through SoldeLix.
	static void BobPlays(int aBob)
	{
		PlayerState lBob = Board.Players.First(p => !p.IsMe);
		var lMove = (from lCard in lBob.Cards from lPawn in lBob.PlayerPawns where !lPawn.IsKingPawn
					 from lTo in Board.GetAllPossiblePositions(lPawn, lCard)
					 select (lCard, From: Board.GetPawnPosition(lPawn), To: lTo)).First();
		int lBobId = Game.GameInfo.GetLocalIDWithPlayer(lBob.Player), lAliceId = Handler.MyLocalId;
		GameStateBase lState = Read(Server.Game(Game.GameInfo.GameID).data ?? new byte[0]);
		lState.Events = lState.Events ?? new System.Collections.Generic.List<RentaBex.PlayReal.Plugin.Domain.GameState.IEvent>();
		lState.Events.Add(new MovePawn(lBobId, (int)lMove.From.x, (int)lMove.From.y, (int)lMove.To.x, (int)lMove.To.y, lMove.lCard.CardID));
		lState.Events.Add(new PlayerChange(lAliceId, lAliceId));
		MemoryStream lStream = new MemoryStream();
		Server.GameDataModel.Serialize(lStream, lState);
		int lCount = Game.GameFlow.Moves.Count;
		Server.OpponentSends(aBob, Game.GameInfo.GameID, lStream.ToArray(), new System.Collections.Generic.List<int> { lAliceId, lBobId });
		WaitUntil(() => Game.GameFlow.Moves.Count == lCount + 1 && Game.GameFlow.State == GameFlow.EGameFlowState.WaitingForNextEvent);
		Assert.Equal(lBob.PlayerColor, Board.GetPawnAtPosition(lMove.To).Color);
	}

	[Fact]
	public void CreatedGameIsListedAndStartsWhenAnOpponentJoinsThenMovesTravelBothWaysAndForfeitEndsIt()
	{
		int lBob = BootAndCreateGame();
		Assert.True(Shown(EScreen.LobbyScreen));
		long lId = Handler.Persistence.CurrentGameDetails.game_id;
		Assert.Contains(Handler.GameList, g => g.game_id == lId && g.configuration.name == "Dojo");

		Server.OpponentJoins(lBob);
		WaitUntil(() => Game != null && Game.GameFlow != null && Game.GameFlow.IsGameStarted && Game.GameFlow.State == GameFlow.EGameFlowState.WaitingForNextEvent);
		Assert.True(Game.GameInfo.IsOnline);
		if (!Board.CurrentPlayer.IsMe)
			BobPlays(lBob);

		// Alice's move reaches the server as the game state.
		PlayerState lAlice = Board.CurrentPlayer;
		var lMove = (from i in Enumerable.Range(0, 2) from lPawn in lAlice.PlayerPawns where !lPawn.IsKingPawn
					 from lTo in Board.GetAllPossiblePositions(lPawn, lAlice.Cards[i]) select (i, From: Board.GetPawnPosition(lPawn), To: lTo)).First();
		Run(lMove.i == 0 ? "click HUDScreen OnFirstCardClicked" : "click HUDScreen OnSecondCardClicked", $"tap {lMove.From.x} {lMove.From.y}", $"tap {lMove.To.x} {lMove.To.y}");
		WaitUntil(() => !Board.CurrentPlayer.IsMe && Game.GameFlow.State == GameFlow.EGameFlowState.WaitingForNextEvent);
		MovePawn lSent = Read(Server.Game(lId).data).Events.OfType<MovePawn>().Last();
		Assert.Equal(((int)lMove.To.x, (int)lMove.To.y, Handler.MyLocalId), (lSent.EndXPos, lSent.EndYPos, lSent.PlayerLocalId));

		// Bob's move comes back and is played.
		BobPlays(lBob);
		Assert.True(Board.CurrentPlayer.IsMe);

		// Alice forfeits: the game ends on the server, bob is told, alice is back on the menu.
		Run("click OptionScreen OnForfeitButtonTriggered", "click GenericPopup DefaultYesButton");
		WaitUntil(() => Shown(EScreen.MainMenuScreen));
		Assert.Null(Server.Game(lId));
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
	static GameConfiguration BobsGame(string aName)
	{
		OnitamaGameInfo lInfo = new OnitamaGameInfo { IsOnline = true };
		lInfo.SetupNewGameInfo();
		GameConfigurationData lData = new GameConfigurationData { GameInfoData = lInfo.GetGameInfoByteData(), PlayerOrder = new[] { 1, 2 }, UsedDLCs = new int[0] };
		return new GameConfiguration { name = aName, timeout = 900, max_players = 2, data = ByteConverter.ObjectToByteArray(lData) };
	}

	[Fact]
	public void AGameListedInTheBrowserIsJoinedFromItsRowAndStarts()
	{
		int lBob = BootAndBrowse();
		long lId = Server.OpponentCreates(lBob, BobsGame("Bob's dojo"));
		Run("wait 0.5", "click ServerBrowserGameInfo#1 OnSelectGameTriggered", "wait 0.5", "click JoinGameScreen OnJoinGameButtonTriggered");
		WaitUntil(() => Game != null && Game.GameFlow != null && Game.GameFlow.IsGameStarted && Game.GameFlow.State == GameFlow.EGameFlowState.WaitingForNextEvent);
		Assert.Equal((lId, true, 2), (Game.GameInfo.GameID, Game.GameInfo.IsOnline, Handler.MyLocalId));
		Assert.Equal(2, Server.Game(lId).players.Count);
		Assert.False(Board.CurrentPlayer.IsMe);
		Assert.DoesNotContain("Exception", m_Out.ToString());
	}

	[Fact]
	public void QuickMatchOpensAGameThatStartsWhenAnOpponentJoins()
	{
		int lBob = BootAndBrowse();
		Run("back", "wait 2", "click MainMenuScreen OnQuickMatchTriggered", "wait 2");
		Assert.True(Shown(EScreen.MatchmakingScreen));
		long lId = Handler.Persistence.CurrentGameDetails.game_id;
		Assert.Equal(1, Server.Game(lId).players.Count);

		Server.OpponentJoins(lBob);
		WaitUntil(() => Game != null && Game.GameFlow != null && Game.GameFlow.IsGameStarted && Game.GameFlow.State == GameFlow.EGameFlowState.WaitingForNextEvent);
		Assert.Equal((lId, ELaunchMethod.EQuick), (Game.GameInfo.GameID, ((OnitamaGameInfo)Game.GameInfo).LaunchMethod));
		Assert.False(Shown(EScreen.MatchmakingScreen));
		Assert.DoesNotContain("Exception", m_Out.ToString());
	}
}
