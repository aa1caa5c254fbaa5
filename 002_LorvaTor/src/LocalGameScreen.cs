/*
 * Runs the local game setup screen against a shared game-info object and a server connection.
 * Start resets that game info, subscribes to the game-start event, loads the saved AI level and
 * wires up the opponent elements, DLC dropdown and skin carousel. Picking an opponent stores its
 * value and deselects the other elements. The Ok button builds one human and one AI player, sets
 * up decks and skins, and asks for a new game. When the start event fires, the screen hands off to
 * the loading screen and the gameplay scene, and OnDestroy saves the AI level and unsubscribes.
 */
using System.Collections.Generic;
using com.zenmerix;
using LorvaTor.EltaVio;
using LorvaTor.ScreenModule;
using LorvaTor.Audio;
using UnityEngine;

/// <summary>
/// The class responsible for handling the local game setup screen.
/// </summary>
public class LocalGameScreen : BaseScreen
{

    #region Members

    #region Inspector References

    [Header("General")]
    public CanvasGroup ButtonCanvasGroup;

    [Header("DLC")]
    public DLCSelectionDropdown DLCDropdown;
    public SkinSelectionCarousel SkinCarousel;

    [Header("Opponents")]
    public List<OpponentElement> AIElements = new List<OpponentElement>();

    #endregion

    #region Private

    /// <summary>
    /// Only the inspector elements that were paired with an AI settings entry in Initialize;
    /// SelectOpponent walks this list, not AIElements.
    /// </summary>
    private List<OpponentElement> m_OpponentElements = new List<OpponentElement>();

    #endregion

    /// <summary>
    /// Starts from the saved DefaultAILevel, is changed by SelectOpponent and is written back in
    /// OnDestroy. CreateGame uses it as the key for GetAISettings.
    /// </summary>
    public int OpponentValue { get; private set; }

    #endregion

    #region MonoBehaviour System

    private void Start()
    {
        // Clears any earlier game info before this screen subscribes and builds new players into
        // it.
        AsmodeeManager.Instance.ServerConnection.GameInfo.Reset();
        AsmodeeManager.Instance.ServerConnection.GameStartEvent += UpdateInGameId;

        OpponentValue = OnitamaApplicationManager.Instance.Configuration.Settings.DefaultAILevel;

        Initialize();
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        // Saving and unsubscribing are each skipped when their manager no longer exists during
        // teardown.
        if(ApplicationManager.IsInstantiated)
        {
            OnitamaApplicationManager.Instance.Configuration.Settings.DefaultAILevel = OpponentValue;
            OnitamaApplicationManager.Instance.SaveGameConfiguration(false);
        }

        if(AsmodeeManager.IsInstantiated)
        {
            AsmodeeManager.Instance.ServerConnection.GameStartEvent -= UpdateInGameId;
        }
    }

    #endregion

    #region Initialization

    private void Initialize()
    {
        // AIElements needs at least as many entries as there are AI settings, or AIElements[i]
        // throws. Any extra elements are never initialized or tracked.
        for(int i = 0; i < OnitamaApplicationManager.Instance.AIMap.Settings.Count; ++i)
        {
            var aiSettings = OnitamaApplicationManager.Instance.AIMap.Settings[i];
            var opponentElement = AIElements[i];
            opponentElement.Initialize(aiSettings, OpponentValue, SelectOpponent);
            m_OpponentElements.Add(opponentElement);
        }

        DLCDropdown.Initialize(this, OnShadowElementClicked);
        SkinCarousel.Initialize(this);
    }

    #endregion

    #region Create Game

    /// <summary>
    /// Called when the Player clicks on the "Ok" button instead of the back button
    /// </summary>
    public void CreateGame()
    {
        // Blocks further clicks so a second game request can't be sent. Nothing in this class
        // turns the buttons back on.
        ButtonCanvasGroup.interactable = ButtonCanvasGroup.blocksRaycasts = false;
        ButtonCanvasGroup.alpha = 0.8f;
        com.zenmerix.Player xPlayer = null;
        int iPlayerIndex = 0;
        EAgentType eAgentType = EAgentType.Human;
        EPlayerPresence ePlayerPresence = EPlayerPresence.Absent;

        ((OnitamaGameInfo)AsmodeeManager.Instance.ServerConnection.GameInfo).AILevel = OnitamaApplicationManager.Instance.AIMap.GetAISettings(OpponentValue).AILevel;

        AsmodeeManager.Instance.ServerConnection.GameInfo.CreatePlayer(xPlayer, iPlayerIndex, eAgentType, ePlayerPresence);

        int iPlayerPosition = 1;
        eAgentType = EAgentType.AI;
        ePlayerPresence = EPlayerPresence.Absent;

        AsmodeeManager.Instance.ServerConnection.GameInfo.CreatePlayer(xPlayer, iPlayerPosition, eAgentType, ePlayerPresence);

        List<int> aPlayerPositions = new List<int>();
        // Positions run from 1 to the player count and are then shuffled, so the seat order passed
        // to CreateGame is random.
        for (int i = 1; i <= AsmodeeManager.Instance.ServerConnection.GameInfo.GetPlayerCount(); ++i)
        {
            aPlayerPositions.Add(i);
        }
        aPlayerPositions.Shuffle();
        ((OnitamaGameInfo)AsmodeeManager.Instance.ServerConnection.GameInfo).SetupNewGameInfo(GameManager.Instance.DeckMap.GetUsedDecks(OnitamaApplicationManager.Instance.Configuration.Settings.GetDLCElementsCopy(), OnitamaApplicationManager.Instance.Configuration.Settings.UseBaseDeck),
                                                                                              GameManager.Instance.SkinMap.GetSkinSettingsByActiveDLCs());

        // And then tell the system create a new game
        AsmodeeManager.Instance.ServerConnection.CreateGame("Single Game", aPlayerPositions, 0, 1500, false, 900, OnitamaApplicationManager.Instance.Configuration.Settings.GetDLCElementsCopy());
    }

    /// <summary>
    /// Runs when GameStartEvent fires and ignores the data passed in. The loading screen is shown
    /// before this screen is hidden. The gameplay scene is loaded additively, so the current scene
    /// stays loaded.
    /// </summary>
    private void UpdateInGameId(GameConfigurationData aData)
    {
        ((OnitamaGameInfo)AsmodeeManager.Instance.ServerConnection.GameInfo).LaunchMethod = ELaunchMethod.main;

        ScreenManager.Instance.ShowScreen(EScreen.LoadingScreen);

        ScreenManager.Instance.HideScreen(this, false);

        SceneManager.Instance.LoadScene(EScene.OnitamaGameplay, UnityEngine.SceneManagement.LoadSceneMode.Additive);
    }

    #endregion

    #region Event Listeners

    private void SelectOpponent(OpponentElement aOpponentElement)
    {
        OpponentValue = aOpponentElement.GetOpponentValue();

        foreach(OpponentElement element in m_OpponentElements)
        {
            // The clicked element keeps its state and every other tracked element is turned off,
            // leaving at most one selected.
            if (aOpponentElement == element)
                continue;

            element.SetSelectedOff();
        }
    }

    #endregion

    #region Ok button

    public void OnOkButtonTriggered()
    {
        AudioInterface.PlaySound("Onitama_Popup", 1);
        CreateGame();
    }

    public void OnShadowElementClicked()
    {
        // Clicking the shadow only has an effect while the dropdown is open.
        if(DLCDropdown.IsOpened)
            DLCDropdown.OnDropdownSelected();
    }

    #endregion
}
