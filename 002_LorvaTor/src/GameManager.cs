using System;
using System.Collections.Generic;
using System.Linq;
using LorvaTor;
using com.zenmerix;
using LorvaTor.EltaVio;
using LorvaTor.Audio;
using LorvaTor.Localization;
using LorvaTor.ScreenModule;
using LorvaTor.SaveModule;

public class GameManager : MonoSingleton<GameManager>
{
    public const string DEBUG_SAVE_FILE_NAME = "DEBUG_GAME_SAVE";

    public ActionCardDeckMap DeckMap;
    public DLCSkinMap SkinMap;

    private OnitamaGame m_CurrentGame;
    private string m_MatchId = String.Empty;

    // EVENTS
    public event Action<OnitamaGame> OnEnterGame;
    public event Action OnQuitGame;

    /// <summary>
    /// This method manually triggers the right OnEnterNewGame event. Useful to handle cases where no new game is present at scene loading.
    /// </summary>
    public void TriggerOnEnterNewGame()
    {
        // With a current game, subscribers get OnEnterGame with it; with none, OnQuitGame fires
        // instead, so listeners always receive one of the two events.
        if(m_CurrentGame != null)
        {
            if (OnEnterGame != null)
            {
                OnEnterGame(m_CurrentGame);
            }
        }
        else
        {
            //start OnQuitGame event manually
            if (OnQuitGame != null)
            {
                OnQuitGame();
            }
        }
    }


    [UnityEngine.HideInInspector]
    public OnitamaGame CurrentGame
    {
        get { return m_CurrentGame; }
        set
        {
            // Assigning the same game again returns early, so no event is raised twice for one
            // game.
            if(value == m_CurrentGame)
            {
                return;
            }

            m_CurrentGame = value;
            TriggerOnEnterNewGame();
        }
    }


    /// <summary>
    /// A null save does nothing: no handler is hooked and no game is created.
    /// </summary>
    public void StartLocalGame(LocalSaveGame aSaveGame)
    {
        if (aSaveGame != null)
        {
            //If a game was saved, no need to show few screens, it's still necessary to switch to the onitama scene
            AsmodeeManager.Instance.ServerConnection.GameStartEvent += OnGameStarted;

            //First Reset the game info so you remove data from previously played game.
            AsmodeeManager.Instance.ServerConnection.GameInfo.Reset();

            //Then recreate needed player by parsing the saved game
            if (!aSaveGame.IsAIGame)
            {
                // Both seats are created as absent humans for a two-player local game; seat 0 is
                // always human, and only seat 1 becomes AI in an AI game.
                AsmodeeManager.Instance.ServerConnection.GameInfo.CreatePlayer(null, 0, EAgentType.Human, EPlayerPresence.Absent);
                AsmodeeManager.Instance.ServerConnection.GameInfo.CreatePlayer(null, 1, EAgentType.Human, EPlayerPresence.Absent);
            }
            else
            {
                //Set AI Level (for amplitude) before adding player to the game. Because the game position is determined by the creation of the first local player
                ((OnitamaGameInfo)AsmodeeManager.Instance.ServerConnection.GameInfo).AILevel = aSaveGame.AIType;
                AsmodeeManager.Instance.ServerConnection.GameInfo.CreatePlayer(null, 0, EAgentType.Human, EPlayerPresence.Absent);
                AsmodeeManager.Instance.ServerConnection.GameInfo.CreatePlayer(null, 1, EAgentType.AI, EPlayerPresence.Absent);
            }

            // Builds the turn order from the saved starting player. StartingPlayerID 1 gives [1,
            // 2]; any other value inserts 2 at index 0 and gives [2, 1].
            List<int> playerOrder = new List<int>();
            playerOrder.Add(1);
            playerOrder.Insert((aSaveGame.StartingPlayerID == 1 ? 1 : 0), 2);

            // Need to call new game lor creation of several elements (such as OnitamaGameInfo.Status)
            ((OnitamaGameInfo)AsmodeeManager.Instance.ServerConnection.GameInfo).SetupNewGameInfo();
            ((OnitamaGameInfo)AsmodeeManager.Instance.ServerConnection.GameInfo).LocalSave = aSaveGame;
            ((OnitamaGameInfo)AsmodeeManager.Instance.ServerConnection.GameInfo).LaunchMethod = ELaunchMethod.resume;
            //Start a local game with local save
            AsmodeeManager.Instance.ServerConnection.GameInfo.ReloadingGame = true;
            //Create the game. This will load the serialized version (More details in CreateGameCoroutine() and ReloadGameResponse())
            AsmodeeManager.Instance.ServerConnection.CreateGame("Single Game", playerOrder, 0, 1500, false, 900, null, string.Empty, null, false, false);
        }
    }
    /// <summary>
    /// Runs once per StartLocalGame call; the handler unsubscribes itself at the end, so a later
    /// resume does not load the scene twice.
    /// </summary>
    private void OnGameStarted(GameConfigurationData aGameConfiguration)
    {
        ScreenManager vScreenManager = ScreenManager.Instance;

        // These two screens stay visible while every other screen is hidden, which covers the
        // scene reload.
        List<EScreen> vScreenShownList = new List<EScreen> { //Just have going at the end black screen and loading screen
            EScreen.LoadingScreen,
                EScreen.BackgroundScreen
        };

        vScreenManager.HideAllScreens(null, vScreenShownList);

        // Can't rely on currentScreen determination. If user quit the game while on a match making screen, the loading screen is not shown.
        ScreenManager.Instance.ShowScreenIfNotShowed( EScreen.LoadingScreen);

        // The gameplay scene is unloaded first and only reloaded additively in the unload
        // callback, so a resumed game never runs beside the previous instance.
        SceneManager.Instance.UnloadScene(EScene.OnitamaGameplay, () => SceneManager.Instance.LoadScene(EScene.OnitamaGameplay, UnityEngine.SceneManagement.LoadSceneMode.Additive));
        AsmodeeManager.Instance.ServerConnection.GameStartEvent -= OnGameStarted;
    }


    /// <summary>
    /// Without aNewMatch the stored id is returned unchanged, which is empty until a new match has
    /// been requested. A new online match reuses the server GameID; a new offline match gets a
    /// timestamp id built from the device id and a fresh Guid.
    /// </summary>
    public string GetMatchId(bool aNewMatch = false)
    {
        if (aNewMatch)
        {
            if (CurrentGame.GameInfo.IsOnline == true)
                m_MatchId = CurrentGame.GameInfo.GameID.ToString();
            else
                m_MatchId = AmplitudeManager.GetTimestampID(UnityEngine.SystemInfo.deviceUniqueIdentifier, Guid.NewGuid().ToString());
        }
        return m_MatchId;
    }

    #region DEBUG
    [Debug(EDebugType.Trigger, EDebugCategory.InGame, "Restore Debug Game")]
    public void RestoreDebugGame()
    {
        // Loads the save stored under DEBUG_SAVE_FILE_NAME; StartLocalGame ignores a null result.
        LocalSaveGame vSaveGame = SaveManager.Instance.Load<LocalSaveGame>(DEBUG_SAVE_FILE_NAME);
        StartLocalGame(vSaveGame);
    }

    [DebugValidateAttribute("Restore Debug Game")]
    public bool RestoreDebugGameValidate()
    {
        LocalSaveGame vSaveGame = SaveManager.Instance.Load<LocalSaveGame>(DEBUG_SAVE_FILE_NAME);
        return (vSaveGame != null);
    }

    [DebugValidateAttribute("Save Debug Game")]
    public bool SaveDebugGameValidate()
    {
        // The save entry is enabled only while an offline game is running.
        return (CurrentGame &&  !CurrentGame.GameInfo.IsOnline);
    }
    #endregion
}
