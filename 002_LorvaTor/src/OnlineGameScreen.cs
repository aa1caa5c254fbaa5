/*
 * Runs the setup screen for creating an online game. Its widgets for name, time, minimum rank,
 * minimum karma, DLC, skin and opponent write into one OnlineGameParameters object, which Awake
 * takes from the application configuration and loads into the widgets. The friend dropdown's
 * callbacks and the random-opponent button switch between friend and random matchmaking, and they
 * grey out and block the karma and rank controls for friend games. Back, store and create store
 * the parameters in the configuration and save it. Create also builds the server game info, sends
 * the request and opens the lobby.
 */
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using Eppy;
using LorvaTor;
using LorvaTor.EltaVio;
using LorvaTor.Localization;
using LorvaTor.LoggerModule;
using LorvaTor.ScreenModule;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

using Logger = LorvaTor.LoggerModule.Logger;

public class OnlineGameScreen : BaseScreen
{
    /// <summary>
    /// Colors for option text in its selected, unselected and disabled states.
    /// </summary>
    [Header("Text Colors")]
    public Color SelectedColor;
    public Color UnselectedColor;
    public Color DisabledColor;

    /// <summary>
    /// EnableKarmaAndRanked and SetupDefaultParameters apply the Default sprites, and
    /// DisableKarmaAndRanked applies the Disabled ones, so the karma and rank controls look
    /// inactive during friend games.
    /// </summary>
    [Header("Slider Sprites")]
    public Sprite DefaultSlider;
    public Sprite DefaultHandle;
    public Sprite DefaultSliderFill;
    public Sprite DefaultToggleActive;
    public Sprite DefaultToggleBackground;
    public Sprite DisabledSlider;
    public Sprite DisabledHandle;
    public Sprite DisabledSliderFill;
    public Sprite DisabledToggleBackground;

    [Header("Game name")]
    public TMP_InputField GameNameInputField;

    [Header("Game Time")]
    public Slider GameTimeSlider;
    public TextMeshProUGUI GameTimeText;

    [Header("Ranked")]
    public CanvasGroup RankedCanvasGroup;
    public TextMeshProUGUI UnrankedMessage;
    public TextMeshProUGUI RankedText;
    public Slider RankedSlider;
    public Image RankedSliderImage;
    public Image RankedSliderHandlerImage;
    public Image RankedSliderFillImage;

    [Header("Karma")]
    public CanvasGroup KarmaCanvasGroup;

    public RadioGroup KarmaRadioGroup;
    /// <summary>
    /// These two arrays are walked together to restyle every karma radio button, so each button's
    /// images must be listed here.
    /// </summary>
    public Image[] KarmaButtonActiveImage;
    public Image[] KarmaButtonBackgroundImage;

    [Header("DLCs")]
    public DLCSelectionDropdown DLCDropdown;
    public SkinSelectionCarousel SkinCarousel;

    [Header("Friend")]
    public FriendSelectionDropdown FriendDropdown;
    public GameObject RandomOpponentCheckMark;

    // Private variables
	private OnlineGameParameters m_GameParameters;
    /// <summary>
    /// The friend picked from the dropdown, or null when matchmaking is random.
    /// </summary>
    private ChatUser m_SelectedUser;
    /// <summary>
    /// Highest karma step, from 0 to 5, that this player may require of an opponent. It is derived
    /// from the player's own karma in SetupDefaultParameters.
    /// </summary>
    private int m_MaxKarma;

    #region GameObject Methods
    /// <summary>
    /// Both subscriptions are removed in OnDestroy, so callbacks stop once the screen is destroyed.
    /// </summary>
    public void Start()
    {
        LocalizationInterface.OnLanguageChanged += OnlineGameLanguageUpdate;
        MonoSingleton<NetworkChecker>.Instance.OnPingValueChanged += OnNetworkConnectionChangedHandler;
    }

    protected override void OnDestroy()
    {
        LocalizationInterface.OnLanguageChanged -= OnlineGameLanguageUpdate;
        // Unsubscribes only while the NetworkChecker singleton exists, so teardown does not go
        // through Instance after it is gone.
        if (MonoSingleton<NetworkChecker>.IsInstantiated)
        {
            MonoSingleton<NetworkChecker>.Instance.OnPingValueChanged -= OnNetworkConnectionChangedHandler;
        }
    }

    /// <summary>
    /// Re-runs the game-time handler with the current slider step. This rebuilds the label with the
    /// hours or minutes abbreviation in the new language and writes back the same GameTime.
    /// </summary>
    private void OnlineGameLanguageUpdate(string aLanguage)
    {
        OnGameTimeValueChanged(GameTimeSlider.value);
    }

    /// <summary>
    /// Reacts only to losing the connection. A true value returns at once.
    /// </summary>
    private void OnNetworkConnectionChangedHandler(bool aHasNetworkConnection)
    {
        if (aHasNetworkConnection)
        {
            return;
        }

        GenericPopupInfo popupInfo = new GenericPopupInfo();
        // On OK, every screen is closed and the main menu is shown unless it is already visible.
        popupInfo.YesButtonCallback = () =>
        {
            MonoSingleton<ScreenManager>.Instance.HideAllScreens();
            if (!MonoSingleton<ScreenManager>.Instance.IsScreenShown(EScreen.MainMenuScreen))
            {
                MonoSingleton<ScreenManager>.Instance.ShowScreen(EScreen.MainMenuScreen);
            }
        };

        GenericPopup.Show(EGenericPopupPreset.OkOnly,
            LocalizationInterface.GetLocalizedText("ErrorMsg/NoConnection"),
            LocalizationInterface.GetLocalizedText("ErrorMsg/ConnectionRequired"),
            popupInfo
        );
    }

    protected override void Awake()
    {
        base.Awake();

        m_GameParameters = OnitamaApplicationManager.Instance.Configuration.OnlineGameParameters;
		// Random matchmaking is forced on each time the screen wakes, before the widgets are
		// filled. As a result, SetupDefaultParameters always takes its enable branch here, and any
		// saved friend choice is dropped.
		m_GameParameters.SelectRandomOpponent = true;
		SetupDefaultParameters( m_GameParameters );

		FriendDropdown.Initialize(SelectUser, DeselectUser);
        DLCDropdown.Initialize(this, OnShadowElementClicked);
        SkinCarousel.Initialize(this);
    }

	/// <summary>
	/// Friend-dropdown callback. It switches to a friend game and clears the highlight on any user
	/// picked before.
	/// </summary>
	public void SelectUser( ChatUser aUser )
	{
		if( m_SelectedUser != null )
		{
			m_SelectedUser.ForceSelection( false );
		}
        
        m_GameParameters.SelectRandomOpponent = false;
        RandomOpponentCheckMark.SetActive(false);
        // Karma and rank filters are sent to the server only for random matchmaking, because
        // CreateGame passes 0 for both otherwise, so their controls are locked.
        DisableKarmaAndRanked();

        m_GameParameters.SelectedFriendWwwId = aUser.Player.DowPlayer.w_w_w_id;
        m_SelectedUser = aUser;
        // Closes the open dropdown now that a choice has been made.
        OnShadowElementClicked();
	}

	/// <summary>
	/// Reverts to random matchmaking. A friend id of -1 marks that no friend is selected.
	/// </summary>
	public void DeselectUser( ChatUser aUser )
	{
		m_GameParameters.SelectedFriendWwwId = -1;
		m_SelectedUser = null;
        OnShadowElementClicked();
        EnableKarmaAndRanked();
        m_GameParameters.SelectRandomOpponent = true;
        RandomOpponentCheckMark.SetActive(true);
        FriendDropdown.SelectRandomOpponent(false);
    }

    /// <summary>
    /// Restores the active look and input for the karma and rank controls. Rank filtering is shown
    /// only to players with at least NB_GAMES_FOR_RANKING games. For anyone else, the unranked
    /// message replaces the slider and the slider value is reset to 1.
    /// </summary>
    private void EnableKarmaAndRanked()
    {
        foreach (Image image in KarmaButtonActiveImage)
        {
            image.sprite = DefaultToggleActive;
        }
            

        foreach (Image image in KarmaButtonBackgroundImage)
        {
            image.sprite = DefaultToggleBackground;
        }
           

        RankedSliderImage.sprite = DefaultSlider;
        RankedSliderFillImage.sprite = DefaultSliderFill;
        RankedSliderHandlerImage.sprite = DefaultHandle;

        var hasMinForRanked = MonoSingleton<AsmodeeManager>.Instance.ServerConnection.Player.DowPlayer.nb_games >= AsmodeeManager.NB_GAMES_FOR_RANKING;
        UnrankedMessage.gameObject.SetActive(!hasMinForRanked);
        RankedSlider.gameObject.SetActive(hasMinForRanked);
        RankedText.gameObject.SetActive(hasMinForRanked);
        if (!hasMinForRanked)
        {
            RankedSlider.value = 1;
        }

        KarmaCanvasGroup.blocksRaycasts = true;
        RankedCanvasGroup.blocksRaycasts = true;
    }

    /// <summary>
    /// Applies the disabled look and stops the karma and rank groups from taking clicks, without
    /// changing their stored values.
    /// </summary>
    private void DisableKarmaAndRanked()
    {
        foreach (Image image in KarmaButtonActiveImage)
        {
            image.sprite = DefaultToggleActive;
        }
           

        foreach (Image image in KarmaButtonBackgroundImage)
        {
            image.sprite = DisabledToggleBackground;
        }

        RankedSliderImage.sprite = DisabledSlider;
        RankedSliderFillImage.sprite = DisabledSliderFill;
        RankedSliderHandlerImage.sprite = DisabledHandle;

        KarmaCanvasGroup.blocksRaycasts = false;
        RankedCanvasGroup.blocksRaycasts = false;
    }
    #endregion

    private void SetupDefaultParameters(OnlineGameParameters aParameters)
    {
        GameNameInputField.text = aParameters.GameName;

        // AllowedTimes maps slider steps to a pair. Item1 is the label text and Item2 is the
        // GameTime value stored in the parameters.
        GameTimeSlider.minValue = OnlineGameParameters.AllowedTimes.Keys.Min(); // Those are the step numbers, not the actual time
        GameTimeSlider.maxValue = OnlineGameParameters.AllowedTimes.Keys.Max();
        // Finds the step whose Item2 matches the saved GameTime. If no entry matches,
        // FirstOrDefault yields a default pair whose key is 0.
        GameTimeSlider.value = OnlineGameParameters.AllowedTimes.FirstOrDefault(t => t.Value.Item2 == m_GameParameters.GameTime).Key;
        // A GameTime of 3600 or more gets the hours abbreviation, and anything lower gets minutes.
        string tempTimeType = m_GameParameters.GameTime >= 3600 ? LocalizationInterface.GetLocalizedText("Menus/HoursAbbreviation") : LocalizationInterface.GetLocalizedText("Menus/MinutesAbbreviation");
        GameTimeText.text = OnlineGameParameters.AllowedTimes[(int)GameTimeSlider.value].Item1 + tempTimeType;


        RankedText.text = string.Empty + m_GameParameters.MinimumRank;
        // A player can never require a minimum rank above their own rank_score.
        RankedSlider.maxValue = MonoSingleton<AsmodeeManager>.Instance.ServerConnection.Player.DowPlayer.rank_score;
        RankedSlider.value = m_GameParameters.MinimumRank;
        RankedCanvasGroup.interactable = true;
        RankedSliderImage.sprite = DefaultSlider;
        RankedSliderHandlerImage.sprite = DefaultHandle;
        RankedSliderFillImage.sprite = DefaultSliderFill;

        // Turns the saved minimum karma into a radio step capped at 5, with 0 kept as step 0. The
        // player's own karma is mapped the same way to cap how many steps can be chosen.
        var minKarmaFactor = m_GameParameters.MinimumKarma == 0 ? 0 : Mathf.Min(5, Mathf.CeilToInt(m_GameParameters.MinimumKarma / 20) + 1);
        m_MaxKarma = Mathf.Min(5, Mathf.CeilToInt(MonoSingleton<AsmodeeManager>.Instance.ServerConnection.Player.DowPlayer.karma / 20) + 1);
        KarmaRadioGroup.SetMaxValue(m_MaxKarma);
        KarmaRadioGroup.SetCurrentValue(minKarmaFactor);
        KarmaCanvasGroup.interactable = true;
        foreach(Image image in KarmaButtonActiveImage)
        {
            image.sprite = DefaultToggleActive;
        }

        foreach (Image image in KarmaButtonBackgroundImage)
        {
            image.sprite = DefaultToggleBackground;
        }

        RandomOpponentCheckMark.SetActive(aParameters.SelectRandomOpponent);

        // Applies the enable or disable styling and input locks to match the opponent mode just
        // loaded.
        if (aParameters.SelectRandomOpponent)
        {
            EnableKarmaAndRanked();
        }
        else
        {
            DisableKarmaAndRanked();
        }
    }

    #region Button callback methods
    /// <summary>
    /// Stores the edited parameters in the configuration and saves it before leaving, so the
    /// choices persist.
    /// </summary>
    public override bool OnBackButtonClick()
    {
        OnitamaApplicationManager.Instance.Configuration.OnlineGameParameters = m_GameParameters;
        OnitamaApplicationManager.Instance.SaveGameConfiguration(false);

        return base.OnBackButtonClick();
    }
    
    public void OnStoreButtonTriggered()
    {
        OnitamaApplicationManager.Instance.Configuration.OnlineGameParameters = m_GameParameters;
        OnitamaApplicationManager.Instance.SaveGameConfiguration(false);

        // Passes this screen's identifier to the store screen, then hides this one.
        MonoSingleton<ScreenManager>.Instance.ShowScreen(EScreen.StoreScreen, new List<string>() { "online_Game_Screen" });
        MonoSingleton<ScreenManager>.Instance.HideScreen(this);
    }

    public void OnGameTimeValueChanged(float value)
    {
        // Casts the slider float to its integer step before the AllowedTimes lookup.
        m_GameParameters.GameTime = OnlineGameParameters.AllowedTimes[(int)value].Item2;
        string tempTimeType = m_GameParameters.GameTime >= 3600 ? LocalizationInterface.GetLocalizedText("Menus/HoursAbbreviation") : LocalizationInterface.GetLocalizedText("Menus/MinutesAbbreviation");
        GameTimeText.text = OnlineGameParameters.AllowedTimes[(int)value].Item1 + tempTimeType;
    }

    /// <summary>
    /// Truncates the slider value down to a multiple of 100. For example, 1250.7 becomes 1250, then
    /// 1200, and the label shows "1200+".
    /// </summary>
    public void OnMinimumRankedValueChanged(float value)
    {
        // value range in 100 in 100
        int value100In100 = ((int)value / 100) * 100;
        m_GameParameters.MinimumRank = value100In100;
        RankedText.text = value100In100 + "+";
    }

    public void OnMinimumKarmaValueChanged(float value)
    {
        // Clamps the chosen step to m_MaxKarma, then stores step times 20 minus one. For example,
        // step 3 stores 59, and step 0 gives -1, which is raised to 0.
        value = Mathf.Min(value, m_MaxKarma);
        m_GameParameters.MinimumKarma = Mathf.Max(0, ((int)value * 20) - 1);
    }

    public void OnGameNameChanged( string aNewGameName )
    {
        m_GameParameters.GameName = aNewGameName;
    }

    /// <summary>
    /// Order matters here. The configuration is saved first, the name is sanitised, and the game
    /// info is rebuilt with two absent human players in slots 0 and 1 before the create request
    /// goes out. After that, the lobby is shown and this screen is hidden.
    /// </summary>
    public void OnCreateGameButtonTriggered()
	{
        OnitamaApplicationManager.Instance.Configuration.OnlineGameParameters = m_GameParameters;
        OnitamaApplicationManager.Instance.SaveGameConfiguration( false );

        m_GameParameters.GameName = OnlineGameParameters.GetSafeGameName(m_GameParameters.GameName);
		List< int > lPlayersWwwId = new List< int >();
        if (!m_GameParameters.SelectRandomOpponent)
        {
            var eventParams = new Dictionary<string, object>();
            eventParams.Add("action", "invite");
            // Friend games log an invite analytics event with the size of the friend list.
            eventParams.Add("friend_count", MonoSingleton<AsmodeeManager>.Instance.ServerConnection.FriendList.Count);
            MonoSingleton<AmplitudeManager>.Instance.LogEvent(EAmplitudeEvent.FRIEND_MANAGEMENT, eventParams);
            if (m_SelectedUser != null)
                lPlayersWwwId.Add(m_SelectedUser.Player.DowPlayer.w_w_w_id);
        }

        Logger.Log( "Creating game info", ELogType.Online );
		MonoSingleton<AsmodeeManager>.Instance.ServerConnection.GameInfo.Reset();
		MonoSingleton<AsmodeeManager>.Instance.ServerConnection.GameInfo.IsOnline = true;
		MonoSingleton<AsmodeeManager>.Instance.ServerConnection.GameInfo.CreatePlayer( null, 0, EAgentType.Human, EPlayerPresence.Absent );
		MonoSingleton<AsmodeeManager>.Instance.ServerConnection.GameInfo.CreatePlayer( null, 1, EAgentType.Human, EPlayerPresence.Absent );
		((OnitamaGameInfo)MonoSingleton<AsmodeeManager>.Instance.ServerConnection.GameInfo).SetupNewGameInfo( 
            MonoSingleton<GameManager>.Instance.DeckMap.GetUsedDecks( OnitamaApplicationManager.Instance.Configuration.Settings.GetDLCElementsCopy(), OnitamaApplicationManager.Instance.Configuration.Settings.UseBaseDeck ), 
            MonoSingleton<GameManager>.Instance.SkinMap.GetSkinSettingsByActiveDLCs() );

        List<int> turnOrder = new List<int>();
        // Builds the turn order 1..player count and then shuffles it. With the two players created
        // above, the result is [1,2] or [2,1].
        for (int j = 1; j <= MonoSingleton<AsmodeeManager>.Instance.ServerConnection.GameInfo.GetPlayerCount(); j++)
            turnOrder.Add(j);
        turnOrder.Shuffle();

        m_GameParameters.DLCsSelected = new List<int>(OnitamaApplicationManager.Instance.Configuration.Settings.GetDLCElementsCopy().Select(dlc => (int)dlc));
        // A game is ranked when a minimum rank above 0 was chosen.
        m_GameParameters.IsRankedGame = m_GameParameters.MinimumRank > 0;

        // If this is a new player (less than 20 games played), make it a Ranked Game to start earning Ranked points
        if (MonoSingleton<AsmodeeManager>.Instance.ServerConnection.Player.DowPlayer.nb_games < AsmodeeManager.NB_GAMES_FOR_RANKING)
        {
            m_GameParameters.IsRankedGame = true;
            m_GameParameters.MinimumRank = 0;
        }

        Logger.Log("Send server game create", ELogType.Online);
        // For friend games, karma and rank filters are sent as 0 and the ranked flag as false,
        // whatever the parameters say. The invite list holds the selected friend's id, if any.
        MonoSingleton<AsmodeeManager>.Instance.ServerConnection.CreateGame(
            m_GameParameters.GameName,
            turnOrder,
            m_GameParameters.SelectRandomOpponent ? m_GameParameters.MinimumKarma : 0,
            m_GameParameters.IsRankedGame && m_GameParameters.SelectRandomOpponent ? m_GameParameters.MinimumRank : 0,
            m_GameParameters.SelectRandomOpponent && m_GameParameters.IsRankedGame,
            m_GameParameters.GameTime,
            OnitamaApplicationManager.Instance.Configuration.Settings.GetDLCElementsCopy(),
            string.Empty,
            lPlayersWwwId,
            false
        );

        Logger.Log("Managed to create game", ELogType.Online);
        LobbyScreen screen = MonoSingleton<ScreenManager>.Instance.ShowScreen(EScreen.LobbyScreen) as LobbyScreen;
		// The lobby receives these parameters, this screen as the one to return to, whether this
		// is a friend game, and the chosen user.
		screen.Initialize(m_GameParameters, EScreen.OnlineGameScreen, !m_GameParameters.SelectRandomOpponent, m_SelectedUser );
		MonoSingleton<ScreenManager>.Instance.HideScreen(this);
    }

    public void OnRandomOpponentButtonTriggered()
    {
        // Can only disable this if you have selected a friend!
        if (m_GameParameters.SelectRandomOpponent)
            return;

        m_GameParameters.SelectRandomOpponent = !m_GameParameters.SelectRandomOpponent;
        RandomOpponentCheckMark.SetActive(m_GameParameters.SelectRandomOpponent);

        if (m_GameParameters.SelectRandomOpponent)
        {
            EnableKarmaAndRanked();
            FriendDropdown.UnselectAllFriends();
        }
        else
        {
            DisableKarmaAndRanked();
        }

        m_SelectedUser = null;
        FriendDropdown.SelectRandomOpponent(true);
    }

    // Closes the dropdown in case it is opened
    public void OnShadowElementClicked()
    {
        if (DLCDropdown.IsOpened)
        {
            DLCDropdown.OnDropdownSelected();
        }

        if (FriendDropdown.IsOpened)
        {
            FriendDropdown.OnDropdownSelected();
        }
    }
    #endregion
}
