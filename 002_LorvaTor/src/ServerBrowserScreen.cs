/*
 * Lists joinable online games and handles joining one. Start subscribes to server-connection and
 * network events and builds the first list. Each new server game list prunes rows whose game id is
 * gone and adds rows for new ids to m_GameInfos. Clicking a row opens JoinGameScreen, which can
 * call AttemptToJoinGame back on this screen. That dims the list until a denial restores it or a
 * game-start event loads gameplay. Filtering only shows or hides rows and never removes them from
 * m_GameInfos.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using com.zenmerix.async;
using DG.Tweening;
using LorvaTor;
using LorvaTor.EltaVio;
using LorvaTor.Localization;
using LorvaTor.LoggerModule;
using LorvaTor.ScreenModule;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ServerBrowserScreen : BaseScreen {
	public GameObject ServerBrowserGameInfoPrefab;
	public Transform GameListContainer;
	public CanvasGroup GameListCanvasGroup;

	public GameObject EmptyGameListMessage;
	public TextMeshProUGUI OnlinePlayers;
	/// <summary>
	/// One row per displayed game, keyed by game_id. PopulateGameList adds only ids not yet
	/// present, and OnGameListReceived is the only place rows are destroyed and removed.
	/// </summary>
	private Dictionary<long, ServerBrowserGameInfo> m_GameInfos = new Dictionary<long, ServerBrowserGameInfo>();
	/// <summary>
	/// The game of the pending join attempt, or null. OnJoinGameDeniedHandler uses it to ignore
	/// denials for other games.
	/// </summary>
	private GameDetails m_GameTryingToJoin;

	private void Start() {
		AsmodeeManager.Instance.ServerConnection.GameListReceivedEvent += OnGameListReceived;
		AsmodeeManager.Instance.ServerConnection.GameStartEvent += OnGameStarted;
		AsmodeeManager.Instance.ServerConnection.PlayerInMainLobbyAdded += OnPlayerListChanged;
		AsmodeeManager.Instance.ServerConnection.PlayerInMainLobbyRemoved += OnPlayerListChanged;
		NetworkChecker.Instance.OnPingValueChanged += OnNetworkConnectionChangedHandler;

		PopulateGameList(AsmodeeManager.Instance.ServerConnection.GameList);
		// Called with null just to show the current lobby head count on open, since the handler
		// ignores its argument.
		OnPlayerListChanged(null);
	}

	protected override void OnDestroy() {
		if (AsmodeeManager.IsInstantiated) {
			// The denial handler is subscribed per join attempt rather than in Start, so it is
			// removed here in case an attempt is still pending. Removing a handler that was never
			// added does nothing.
			AsmodeeManager.Instance.ServerConnection.OnJoinGameDenied -= OnJoinGameDeniedHandler;
			AsmodeeManager.Instance.ServerConnection.GameStartEvent -= OnGameStarted;
			AsmodeeManager.Instance.ServerConnection.GameListReceivedEvent -= OnGameListReceived;
			AsmodeeManager.Instance.ServerConnection.PlayerInMainLobbyAdded -= OnPlayerListChanged;
			AsmodeeManager.Instance.ServerConnection.PlayerInMainLobbyRemoved -= OnPlayerListChanged;
		}
		if (NetworkChecker.IsInstantiated) {
			NetworkChecker.Instance.OnPingValueChanged -= OnNetworkConnectionChangedHandler;
		}

		base.OnDestroy();
	}

	public void PopulateGameList(List<GameDetails> aGameListToAdd) {
		EmptyGameListMessage.SetActive(AsmodeeManager.Instance.ServerConnection.GameList.Count <= 0);
		foreach(var gameDetails in AsmodeeManager.Instance.ServerConnection.GameList) {
			// Skip games already in the server browser list.
			if(m_GameInfos.ContainsKey(gameDetails.game_id)) {
				continue;
			}

			// Filter if a game has a blocked player.
			bool hasBlockedPlayer = false;
			// A game is also skipped when the local player is among its players, not only when it
			// holds someone from the ignore list.
			for(var playerIndex = 0;playerIndex < gameDetails.players.Count;playerIndex++) {
				if(gameDetails.players[playerIndex].w_w_w_id != AsmodeeManager.Instance.ServerConnection.MyWwwId) {
					if(AsmodeeManager.Instance.ServerConnection.IgnoreList.Exists(p => p.DowPlayer.w_w_w_id == gameDetails.players[playerIndex].w_w_w_id)) {
						hasBlockedPlayer = true;
					}
				} else {
					hasBlockedPlayer = true;
				}
			}
			if(hasBlockedPlayer) {
				continue;
			}

			var serverBrowserGameInfo = Instantiate(ServerBrowserGameInfoPrefab).GetComponent<ServerBrowserGameInfo>();
			serverBrowserGameInfo.transform.SetParent(GameListContainer);
			var rect = serverBrowserGameInfo.gameObject.GetComponent<RectTransform>();
			// SetParent keeps the world transform by default, so scale and z are reset after
			// parenting.
			rect.localScale = Vector3.one;
			// A row already in m_GameInfos is never set up again, so later changes to that game's
			// details do not reach it.
			serverBrowserGameInfo.SetupGameInfo(gameDetails, OnClickOnGameDetails);
			rect.anchoredPosition3D = new Vector3(rect.anchoredPosition3D.x, rect.anchoredPosition3D.y, 0);
			m_GameInfos.Add(gameDetails.game_id, serverBrowserGameInfo);
		}

		// Set again after the loop so the message reflects rows actually created, excluding
		// skipped games. Rows hidden by the filter below still count.
		EmptyGameListMessage.SetActive(m_GameInfos.Count <= 0);

		// The stored online filter is reapplied to every row, including ones added earlier.
		FilterGameList(OnitamaApplicationManager.Instance.Configuration.OnlineFilter);
	}

	private void OnClickOnGameDetails(GameDetails aGameDetails) {
		JoinGameScreen joinGameScreen = ScreenManager.Instance.ShowScreen(EScreen.JoinGameScreen, null) as JoinGameScreen;
		joinGameScreen.Initialize(aGameDetails, this);
	}

	private void OnGameListReceived() {
		// Ids are collected first because removing from m_GameInfos while enumerating it would
		// throw.
		List<long> gamesToRemove = new List<long>();
		foreach(var game in m_GameInfos) {
			if(!AsmodeeManager.Instance.ServerConnection.GameList.Exists(g => g.game_id == game.Key)) {
				gamesToRemove.Add(game.Key);
			}
		}

		foreach(long gameToRemove in gamesToRemove) {
			// Remove from scene
			Destroy(m_GameInfos[gameToRemove].gameObject);

			// Remove from dico
			m_GameInfos.Remove(gameToRemove);
		}

		PopulateGameList(AsmodeeManager.Instance.ServerConnection.GameList);
	}

	/// <summary>
	/// Runs for any game start while this screen exists. An invite game shown in JoinGameScreen is
	/// left to that screen.
	/// </summary>
	private void OnGameStarted(GameConfigurationData aGameConfiguration) {
		if(ScreenManager.Instance.IsScreenShown(EScreen.JoinGameScreen)) {
			JoinGameScreen joinGameScreen = ScreenManager.Instance.GetScreen(EScreen.JoinGameScreen) as JoinGameScreen;
			if(joinGameScreen.IsInviteGame) {
				// Should be already handled by JoinGameScreen, no need to handle here.
				LorvaTor.LoggerModule.Logger.Log("Game started event already handled in JoinGameScreen if game is Invite Game.", ELogType.Online);
				return;
			}
		}

		(AsmodeeManager.Instance.ServerConnection.GameInfo as OnitamaGameInfo).SetGameInfoByData(aGameConfiguration);
		// First() throws if NextPlayers is empty. The first listed next player becomes both the
		// proxy and the current local player.
		var firstPlayer = AsmodeeManager.Instance.ServerConnection.GameInfo.GameState.Base.NextPlayers.First();
		AsmodeeManager.Instance.ServerConnection.GameInfo.ProxyPlayerLocalId = firstPlayer;
		AsmodeeManager.Instance.ServerConnection.GameInfo.CurrentPlayerLocalId = firstPlayer;

		if(ScreenManager.Instance.IsScreenShown(EScreen.JoinGameScreen)) {
			ScreenManager.Instance.HideScreen(EScreen.JoinGameScreen);
		}

		// The loading screen is shown before this screen is hidden, and the gameplay scene is then
		// loaded additively.
		ScreenManager.Instance.ShowScreen(EScreen.LoadingScreen);
		ScreenManager.Instance.HideScreen(this);

		(AsmodeeManager.Instance.ServerConnection.GameInfo as OnitamaGameInfo).LaunchMethod = ELaunchMethod.main;
		LorvaTor.ScreenModule.SceneManager.Instance.LoadScene(EScene.OnitamaGameplay, LoadSceneMode.Additive);
	}

	public void AttemptToJoinGame(GameDetails aGameToJoin) {
		DisableServerBrowserGames();
		m_GameTryingToJoin = aGameToJoin;
		// The request is sent with an empty string as its second argument, and the list stays
		// dimmed until a denial re-enables it.
		AsmodeeManager.Instance.ServerConnection.JoinGame(aGameToJoin.game_id, string.Empty);
		AsmodeeManager.Instance.ServerConnection.OnJoinGameDenied += OnJoinGameDeniedHandler;
	}

	private void OnJoinGameDeniedHandler(LobbyJoinDeniedRequest aDeniedRequest) {
		// A denial is handled when it matches the pending game or when no game is pending. Denials
		// for another game id are ignored and keep the subscription.
		if(m_GameTryingToJoin == null || m_GameTryingToJoin.game_id == aDeniedRequest.game_id) {
			AsmodeeManager.Instance.ServerConnection.OnJoinGameDenied -= OnJoinGameDeniedHandler;
			m_GameTryingToJoin = null;

			// The text key is built from the cause's integer value, so cause 3 reads
			// ErrorMsg/JoinDenied_3, while the title uses the login-failed key.
			string message = LocalizationInterface.GetLocalizedText("ErrorMsg/JoinDenied_" + (int) aDeniedRequest.cause);
			GenericPopup.Show(EGenericPopupPreset.OkOnly, LocalizationInterface.GetLocalizedText("ErrorMsg/LoginFailed"), message, new GenericPopupInfo());
			EnableServerBrowserGames();
			if(ScreenManager.Instance.IsScreenShown(EScreen.JoinGameScreen)) {
				ScreenManager.Instance.HideScreen(EScreen.JoinGameScreen);
			}
		}
	}

	private void OnPlayerListChanged(Player aPlayer) {
		OnlinePlayers.text = AsmodeeManager.Instance.ServerConnection.MainLobbyPlayerList.Count.ToString();
	}

	private void OnNetworkConnectionChangedHandler(bool aHasNetworkConnection) {
		// Only a lost connection reacts. The popup's button hides every screen and then shows the
		// main menu if it is not shown.
		if(!aHasNetworkConnection) {
			GenericPopupInfo popupInfo = new GenericPopupInfo();
			popupInfo.YesButtonCallback = () => {
				ScreenManager.Instance.HideAllScreens();
				if (!ScreenManager.Instance.IsScreenShown(EScreen.MainMenuScreen)) {
					ScreenManager.Instance.ShowScreen(EScreen.MainMenuScreen);
				}
			};

			GenericPopup.Show(EGenericPopupPreset.OkOnly, LocalizationInterface.GetLocalizedText("ErrorMsg/NoConnection"), LocalizationInterface.GetLocalizedText("ErrorMsg/ConnectionRequired"), popupInfo);
		}
	}

	private void FilterGameList(OnlineGameParameters aFilterParameters) {
		foreach(var gameBrowserInfo in m_GameInfos) {
			bool shouldFilterGameIn = true;

			if(aFilterParameters.IsRankedGame) {
				if(!gameBrowserInfo.Value.GameInfo.configuration.rated) {
					shouldFilterGameIn = false;
				}
			}

			if(shouldFilterGameIn) {
				// The DLC check runs only when at least one DLC is selected, and it deserializes
				// each row's configuration bytes on every call.
				if(aFilterParameters.DLCsSelected.Count > 0) {
					GameConfigurationData config = ByteConverter.ByteArrayToObject<GameConfigurationData>(gameBrowserInfo.Value.GameInfo.configuration.data);

					bool useWwwDLC = aFilterParameters.DLCsSelected.Contains((int) EDLCs.WWWDLC);
					bool useExpansionDLC = aFilterParameters.DLCsSelected.Contains((int) EDLCs.ExpansionDLC);

					bool isExpansion = config.UseBaseDeck;
					bool isWww = config.UsedDLCs.Contains((int) DowDLC.DLC_ID_WACHAU_TIER_2);

					// A game passes only if both flags match exactly. With only WWWDLC selected,
					// useWww is true and useExpansion false, so a game with UseBaseDeck true is
					// hidden even if it also uses the WWW DLC.
					if((useWwwDLC != isWww) || (useExpansionDLC != isExpansion)) {
						shouldFilterGameIn = false;
					}
				}
			}

			gameBrowserInfo.Value.gameObject.SetActive(shouldFilterGameIn);
		}
	}

	public void OnFilterTriggered() {
		ServerBrowserFilterPopupScreen popupScreen = ScreenManager.Instance.ShowScreen(EScreen.ServerBrowserFilterPopupScreen) as ServerBrowserFilterPopupScreen;
		popupScreen.Initialize((parameters) => FilterGameList(parameters));
	}

	public void OnCreateOnlineGameTriggered() {
		ScreenManager.Instance.ChangeScreen(EScreen.OnlineGameScreen, this, EScreenTransition.MenuScreenTransition, true);
	}

	public void DisableServerBrowserGames() {
		// Dims the rows to 75% and blocks input on them while a join attempt is pending.
		GameListCanvasGroup.interactable = false;
		GameListCanvasGroup.alpha = 0.75f;
	}

	public void EnableServerBrowserGames() {
		GameListCanvasGroup.interactable = true;
		GameListCanvasGroup.alpha = 1.0f;
	}
}
