/*
 * Looks for an online opponent by repeatedly fetching the started-game list and either joining an
 * open game or creating one. Initialize subscribes to the game-list, game-start and join-denied
 * events, leaves any current game and starts the polling coroutine. Each list reply reaches
 * GameListReceived, which joins the first acceptable game or creates one when none fits. The
 * shared state is m_CreatedGame, m_JoinedGame and m_FoundGame: polling pauses while a game is
 * found, and a denied join clears it so polling resumes.
 */
using UnityEngine;
using com.zenmerix.async;
using com.zenmerix;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using LorvaTor;
using LorvaTor.EltaVio;
using LorvaTor.ScreenModule;
using LorvaTor.Localization;
using LorvaTor.LoggerModule;
using Logger = LorvaTor.LoggerModule.Logger;

public class MatchmakingWorker : MonoBehaviour
{
    private Coroutine m_FindGameCoroutine;
    private bool m_TimerExpired = false;
    private bool m_CreatedGame = false;
    private bool m_JoinedGame = false;
    private GameDetails m_FoundGame;
    /// <summary>
    /// Polling interval in milliseconds. Initialize multiplies its seconds argument by 1000 and the
    /// coroutine divides by 1000f, so Initialize(5) waits 5 seconds between requests.
    /// </summary>
    private int m_TimeWaitPerReset;

    /// <summary>
    /// Configuration returned when this worker created a game; its Priority is compared with other
    /// games' Priority to decide whether to abandon this worker's game.
    /// </summary>
    private GameConfigurationData m_CreatedGameConfig;

    public void Initialize(int aTimeWaitPerReset)
    {
        m_TimeWaitPerReset = (aTimeWaitPerReset * 1000);
        AsmodeeManager.Instance.ServerConnection.GameListReceivedEvent += GameListReceived;
        // Game info is reset before any game is created, because CreateGame fills it with new
        // player slots and decks.
        AsmodeeManager.Instance.ServerConnection.GameInfo.Reset();
        AsmodeeManager.Instance.ServerConnection.GameStartEvent += OnGameStarted;
        AsmodeeManager.Instance.ServerConnection.OnJoinGameDenied += OnJoinGameDenied;

        // Leaving first means GameListReceived sees no current game and can create one when
        // nothing is joinable.
        if (AsmodeeManager.Instance.ServerConnection.IsInGame())
        {
            AsmodeeManager.Instance.ServerConnection.LeaveGame();
        }

        m_FindGameCoroutine = StartCoroutine(ParseAvailableGamesCoroutine());
    }

    /// <summary>
    /// Only the list subscription is removed here; the game-start and join-denied handlers stay
    /// attached until OnDestroy.
    /// </summary>
    public void Stop()
    {
        if (m_FindGameCoroutine != null)
        {
            StopCoroutine(m_FindGameCoroutine);
            m_FindGameCoroutine = null;
        }

        AsmodeeManager.Instance.ServerConnection.GameListReceivedEvent -= GameListReceived;
    }

    private void OnGameStarted(GameConfigurationData aConfigData)
    {
        if (m_CreatedGame || m_JoinedGame)
        {
            Logger.Log("RECEIVED GAME STARTED EVENT!!", ELogType.Online);
        }
    }

    void OnDestroy()
    {
        if (AsmodeeManager.IsInstantiated)
        {
            AsmodeeManager.Instance.ServerConnection.GameStartEvent -= OnGameStarted;
            AsmodeeManager.Instance.ServerConnection.OnJoinGameDenied -= OnJoinGameDenied;
        }
    }

    private void GameListReceived()
    {
        List<GameDetails> gameList = AsmodeeManager.Instance.ServerConnection.GameList;
        Logger.Log("Received gamelist [total of " + (gameList != null ? gameList.Count : 0) + "]", ELogType.Online);
        if (gameList != null)
        {
            for (int i = 0; i < gameList.Count; i++)
            {
                // The first entry that passes CanJoinGame and the priority check wins, and the
                // return stops the scan.
                if (gameList[i] != null && CanJoinGame(gameList[i]))
                {
                    Logger.Log("Will Attempt to join game ", ELogType.Online);
                    if (m_CreatedGame)
                    {
                        //If we created a game, we want to make sure we are the FIRST game created, 
                        //if not it might just play out like "two players create a game to play against eachother"
                        GameConfigurationData theirConfigData = ByteConverter.ByteArrayToObject<GameConfigurationData>(gameList[i].configuration.data);
                        Logger.Log("My priority: " + m_CreatedGameConfig.Priority + ", their priority: " + theirConfigData.Priority, ELogType.Online);
                        //Bigger timestamp means the create was sent LATER, therefore we do not want to join
                        if (m_CreatedGameConfig.Priority < theirConfigData.Priority)
                        {
                            Logger.Log("Timestamp smaller, not joining this game", ELogType.Online);
                            continue;
                        }
                    }

                    Logger.Log("Found game to join", ELogType.Online);
                    m_FoundGame = gameList[i];
                    // A created game is left before joining, so the player does not sit in two
                    // games at once.
                    if (m_CreatedGame || m_JoinedGame)
                    {
                        AsmodeeManager.Instance.ServerConnection.LeaveGame();
                        m_CreatedGame = false;
                    }

                    AsmodeeManager.Instance.ServerConnection.JoinGame(m_FoundGame.game_id);
                    m_JoinedGame = true;
                    return;
                }
            }
        }
        //No available game to join. Are we in one already??
        if (!m_CreatedGame && !m_JoinedGame && !AsmodeeManager.Instance.ServerConnection.IsInGame())
        {
            // Creating only when no flag is set and the server reports no game keeps later list
            // replies from creating a second game while one is pending.
            Logger.Log("Creating a game", ELogType.Online);
            m_CreatedGame = true;
            CreateGame();
        }
    }

    /// <summary>
    /// Clearing the flag and the found game lets the next list, requested again, try another game
    /// or create one.
    /// </summary>
    private void OnJoinGameDenied(LobbyJoinDeniedRequest aDeniedRequest)
    {
        Logger.Log("Join Game Denied " + aDeniedRequest.cause.ToString(), ELogType.Online);
        AsmodeeManager.Instance.ServerConnection.LeaveGame();
        m_JoinedGame = false;
        m_FoundGame = null;
    }

    /// <summary>
    /// Rejects, in order: the game recorded as current, full games, games that already list the
    /// connected player, and games with no players. With max_players 2, a game holding one other
    /// player passes.
    /// </summary>
    private bool CanJoinGame(GameDetails aGameDetails)
    {
        if (AsmodeeManager.Instance.ServerConnection.Persistence.CurrentGameDetails != null && AsmodeeManager.Instance.ServerConnection.Persistence.CurrentGameDetails.game_id == aGameDetails.game_id)
        {
            return false;
        }

        if (aGameDetails.players.Count >= aGameDetails.configuration.max_players)
        {
            return false;
        }

        if (AsmodeeManager.Instance.ServerConnection.Persistence.ConnectedPlayer != null &&
            aGameDetails.players.Exists(p => p.w_w_w_id == AsmodeeManager.Instance.ServerConnection.Persistence.ConnectedPlayer.w_w_w_id))
        {
            return false;
        }

        if (aGameDetails.players.Count == 0)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Builds two absent human slots, 0 and 1, and loads decks chosen from the owned-DLC copy and
    /// the base-deck flag, plus skins for active DLCs. It then sends the create request.
    /// </summary>
    public void CreateGame()
    {
        Logger.Log("Creating game info", ELogType.Online);
        AsmodeeManager.Instance.ServerConnection.GameInfo.IsOnline = true;
        AsmodeeManager.Instance.ServerConnection.GameInfo.CreatePlayer(null, 0, EAgentType.Human, EPlayerPresence.Absent);
        AsmodeeManager.Instance.ServerConnection.GameInfo.CreatePlayer(null, 1, EAgentType.Human, EPlayerPresence.Absent);

        ((OnitamaGameInfo)AsmodeeManager.Instance.ServerConnection.GameInfo).SetupNewGameInfo(
            GameManager.Instance.DeckMap.GetUsedDecks(OnitamaApplicationManager.Instance.Configuration.Settings.GetDLCElementsCopy(), OnitamaApplicationManager.Instance.Configuration.Settings.UseBaseDeck),
            GameManager.Instance.SkinMap.GetSkinSettingsByActiveDLCs());

        // Turn order lists seats 1 to the player count, shuffled. With the two slots above it is
        // either [1, 2] or [2, 1].
        List<int> turnOrderList = new List<int>();
        for (int i = 1; i <= AsmodeeManager.Instance.ServerConnection.GameInfo.GetPlayerCount(); i++)
        {
            turnOrderList.Add(i);
        }

        turnOrderList.Shuffle();

        // The sanitised name is written back, so the request and the stored parameters carry the
        // same name.
        OnitamaApplicationManager.Instance.Configuration.OnlineGameParameters.GameName = OnlineGameParameters.GetSafeGameName(OnitamaApplicationManager.Instance.Configuration.OnlineGameParameters.GameName);

        Logger.Log("Send server game create", ELogType.Online);
        m_CreatedGameConfig = AsmodeeManager.Instance.ServerConnection.CreateGame(
            OnitamaApplicationManager.Instance.Configuration.OnlineGameParameters.GameName,
            turnOrderList, 0, 0, false,
            OnitamaApplicationManager.Instance.Configuration.OnlineGameParameters.GameTime,
            OnitamaApplicationManager.Instance.Configuration.Settings.GetDLCElementsCopy());

        Logger.Log("Managed to create game", ELogType.Online);
    }

    /// <summary>
    /// Requests a new list each interval only while no game is found, so a pending join is not
    /// disturbed. Once m_TimerExpired is true the loop ends, any created game is left, and a popup
    /// appears whose OK button runs the matchmaking screen's back action.
    /// </summary>
    private IEnumerator ParseAvailableGamesCoroutine()
    {
        while (m_TimerExpired == false)
        {
            if (m_FoundGame == null)
            {
                AsmodeeManager.Instance.ServerConnection.GetStartedGameList();
            }

            yield return new WaitForSeconds(m_TimeWaitPerReset / 1000f);
        }

        if (m_CreatedGame)
        {
            AsmodeeManager.Instance.ServerConnection.LeaveGame();
            m_CreatedGame = false;
        }

        GenericPopup.Show(EGenericPopupPreset.OkOnly,
                          LocalizationInterface.GetLocalizedText("Menus/Create"),
                          LocalizationInterface.GetLocalizedText("ErrorMsg/UnableToFindOpponent"),
                          new GenericPopupInfo
                          {
                              YesButtonCallback = delegate
                              {
                                  ScreenManager.Instance.GetScreen(EScreen.MatchmakingScreen).OnBackButtonClick();
                              }
                          });
    }
}
