/*
 * Shows the details of one online game and lets the player join or refuse it, in one of two modes
 * fixed by Initialize: opened from the server browser, or as a received invitation when no browser
 * is passed. Initialize fills the name, avatar, time, karma, rank, DLC and panel height from the
 * game details, and the join button passes tutorial and current-game checks before reaching
 * AcceptInvite. In browser mode the browser performs the join. In invite mode the screen accepts
 * the invite, polls the started-game list until the game appears, joins it, waits for the start
 * event and loads the gameplay scene additively.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using LorvaTor;
using LorvaTor.EltaVio;
using LorvaTor.Audio;
using LorvaTor.Localization;
using LorvaTor.ScreenModule;
using LorvaTor.TutorialModule;
using LorvaTor.StoreModule;

public class JoinGameScreen : BaseScreen
{
	public CanvasGroup ButtonsCanvasGroup;
	public LayoutElement GameInfoLayoutElement;

	[Header("Game Creator")]
	public Image PlayerAvatar;
	public Button AddFriendButton;

	[Header("Time")]
	public TextMeshProUGUI GameTimeTxt;

	[Header("Ranked")]
	public TextMeshProUGUI MinimumRankTxt;
	public GameObject RankedInfo;

	[Header("Karma")]
	public GameObject KarmaInfo;
	public TextMeshProUGUI MinimumKarmaTxt;

	[Header("GameInfo Panel Size")]
	public float GameInfoElementSize = 175.0f;
	public float GameInfoDLCSize = 150.0f;

	[Header("DLC Content")]
	public GameObject DLCContainer;
	public TextMeshProUGUI DLCNameText;
	public SkinSelectionCarousel SkinCarousel;

	[Header("Server Browser Panel")]
	public GameObject ServerBrowserContainer;
	public TextMeshProUGUI PlayerName;

	[Header("Invite title Panel")]
	public GameObject InviteTitleContainer;
	public TextMeshProUGUI InvitePlayerName;

	/// <summary>
	/// Null exactly when the screen shows an invitation, and Initialize derives IsInviteGame from
	/// it.
	/// </summary>
	private ServerBrowserScreen m_ServerBrowserScreen;
	/// <summary>
	/// Set once a join is attempted, so backing out afterwards leaves the server browser's games
	/// disabled.
	/// </summary>
	private bool m_AttemptedToJoinGame = false;
	private int m_OpponentUserID;
	const int MAX_USERNAME_LENGTH = 16;
	public com.zenmerix.async.GameDetails GameDetails { get; private set; }

	public bool IsInviteGame { get; private set; }

	public void Start()
	{
		// Forfeit notifications are watched for the whole life of the screen and filtered in
		// OnPlayerForfeit.
		MonoSingleton<AsmodeeManager>.Instance.ServerConnection.PlayerForfeitedEvent += OnPlayerForfeit;
	}

	public void OnDestroy()
	{
		base.OnDestroy();

		// Checking IsInstantiated first keeps teardown from reaching into a manager that no longer
		// exists.
		if (MonoSingleton<AsmodeeManager>.IsInstantiated)
		{
			MonoSingleton<AsmodeeManager>.Instance.ServerConnection.PlayerForfeitedEvent -= OnPlayerForfeit;
			// An accepted invitation no longer waits for its game once the screen is gone.
			MonoSingleton<AsmodeeManager>.Instance.ServerConnection.StartedGameListReceivedEvent -= OnGameListUpdated;
		}
	}

	/// <summary>
	/// Reacts only when this screen shows an invitation and the forfeited game is that invitation's
	/// game. It then declines the invite, hides the screen and shows a join-denied error.
	/// </summary>
	private void OnPlayerForfeit(com.zenmerix.async.GameForfeitedRequest aForfeitRequest)
	{
		if (IsInviteGame && GameDetails.game_id == aForfeitRequest.game_id)
		{
			MonoSingleton<AsmodeeManager>.Instance.ServerConnection.DeclineInvite(GameDetails);

			MonoSingleton<ScreenManager>.Instance.HideScreen(this);

			GenericPopupInfo popupInfo = new GenericPopupInfo();
			GenericPopup.Show(EGenericPopupPreset.OkOnly, LocalizationInterface.GetLocalizedText("ErrorMsg/Error"), LocalizationInterface.GetLocalizedText("ErrorMsg/JoinDenied_7"), popupInfo);
		}
	}

	public void Initialize(com.zenmerix.async.GameDetails aGameDetails, ServerBrowserScreen aServerBrowser = null)
	{
		m_ServerBrowserScreen = aServerBrowser;
		IsInviteGame = m_ServerBrowserScreen == null;
		GameDetails = aGameDetails;

		InviteTitleContainer.SetActive(IsInviteGame);
		ServerBrowserContainer.SetActive(!IsInviteGame);

		// The creator, players[0], supplies the displayed name, cut to 16 characters with "..."
		// when longer.
		string finalName = GameDetails.players[0].name.GetOverflowSafeSubstring(MAX_USERNAME_LENGTH, "...");

		// The placeholder ("%" in the browser label, "{0}" in the invite label) is replaced in the
		// label's current text, so only the first call finds it.
		if (!IsInviteGame)
		{
			string text = PlayerName.text;
			text = text.Replace("%", "\n<color=#b7e020><size=52>" + finalName + "</size></color>\n");
			PlayerName.text = text;
		}
		else
		{
			string text = InvitePlayerName.text;
			text = text.Replace("{0}", "<color=#b7e020>" + finalName + "</color>");
			InvitePlayerName.text = text;
		}
		
		// The avatar arrives asynchronously through OnUserInfoReceived, and the add-friend button
		// is hidden when the creator is already in the friend list.
		m_OpponentUserID = aGameDetails.players[0].w_w_w_id;
		MonoSingleton<AsmodeeManager>.Instance.RestApi.FetchUserInfo(m_OpponentUserID, OnUserInfoReceived);
		AddFriendButton.gameObject.SetActive(!MonoSingleton<AsmodeeManager>.Instance.ServerConnection.FriendList.Exists(p => p.DowPlayer.w_w_w_id == m_OpponentUserID));

		GameTimeTxt.text = OnlineGameParameters.GetTimeString(aGameDetails.configuration.timeout);
		// Shown as the required level out of a fixed maximum of 5, the same cap GetMinKarma
		// applies.
		MinimumKarmaTxt.text = GetMinKarma() + "/" + 5;

		KarmaInfo.SetActive(aGameDetails.configuration.min_karma != 0);
		RankedInfo.SetActive(aGameDetails.configuration.rated);

		if (aGameDetails.configuration.rated)
		{
			MinimumRankTxt.text = aGameDetails.configuration.min_rankscore.ToString();
		}
		else
		{
			MinimumRankTxt.text = LocalizationInterface.GetLocalizedText("Menus/AnyRank");
		}

		if (!IsInviteGame)
		{
			m_ServerBrowserScreen.DisableServerBrowserGames();
		}

		SkinCarousel.Initialize(this);

		// The options are decoded from the configuration bytes, each used DLC is looked up in the
		// store, only deck products are kept, and only the first one's name is shown.
		GameConfigurationData gameOptions = ByteConverter.ByteArrayToObject<GameConfigurationData>(aGameDetails.configuration.data);
		List<StoreProductData> deckDLCs = gameOptions.UsedDLCs.Select(dlc => MonoSingleton<StoreManager>.Instance.GetProduct((EStoreProductId)dlc)).ToList().Where(dlc => dlc.ProductCategory == EStoreProductCategory.Deck).ToList();

		DLCContainer.SetActive(deckDLCs.Count > 0);

		if (deckDLCs.Count > 0)
		{
			DLCNameText.text = LocalizationInterface.GetLocalizedText(deckDLCs[0].Name_LocalizationCategory + "/" + deckDLCs[0].Name_LocalizationKey);
		}

		// With the default sizes, a rated game with a karma minimum and a deck DLC gets 175 + 175
		// + 150 = 500, and a game with neither extra gets 175.
		GameInfoLayoutElement.minHeight = GameInfoElementSize +
										  (aGameDetails.configuration.rated && aGameDetails.configuration.min_karma != 0 ? GameInfoElementSize : 0.0f) +
										  (deckDLCs.Count > 0 ? GameInfoDLCSize : 0.0f);

		// Sprite swaps use the skin of a game already running, if there is one.
		if (MonoSingleton<GameManager>.Instance.CurrentGame != null)
		{
			TriggerSpriteSwaps(MonoSingleton<GameManager>.Instance.CurrentGame.GameInfo.SkinSettings.StoreID);
		}
	}

	private int GetPlayerKarma()
	{
		return Mathf.Min(5, Mathf.CeilToInt(MonoSingleton<AsmodeeManager>.Instance.ServerConnection.Persistence.ConnectedPlayer.karma / 20) + 1);
	}

	/// <summary>
	/// Scales the game's min_karma by dividing by 20, rounding up and adding 1, capped at 5, and
	/// returns 0 without game details.
	/// </summary>
	private int GetMinKarma()
	{
		if (GameDetails != null)
		{
			return Mathf.Min(5, Mathf.CeilToInt(GameDetails.configuration.min_karma / 20) + 1);
		}

		return 0;
	}

	private bool IsValidKarma()
	{
		return GetPlayerKarma() >= GetMinKarma();
	}


	private void OnInviteAnswerReceived(com.zenmerix.async.InvitationAnsweredRequest aAnswer)
	{
		if (aAnswer.game_id == GameDetails.game_id)
		{
			GenericPopupInfo popupInfo = new GenericPopupInfo();
			popupInfo.YesButtonCallback += () => OnBackButtonClick();
			GenericPopup.Show(EGenericPopupPreset.OkOnly, LocalizationInterface.GetLocalizedText("Menus/Create"), LocalizationInterface.GetLocalizedText("Menus/OpponentDeclinedRematch"), popupInfo);
		}
	}

	/// <summary>
	/// Two-step load: the user record supplies the avatar id, and the sprite is assigned when its
	/// fetch completes.
	/// </summary>
	private void OnUserInfoReceived(AsmodeeNet.RestApi.User aUserInfo)
	{
		MonoSingleton<AsmodeeManager>.Instance.ServerConnection.FetchPlayerAvatar(aUserInfo.Avatar, aUserInfo.UserId, sprite =>
		{
			PlayerAvatar.sprite = sprite;
		});
	}

	/// <summary>
	/// Invite-mode polling loop: while the accepted game is missing from the started list, another
	/// list request is sent, and its arrival calls this handler again. Once the game is there, the
	/// handler unsubscribes, listens for the game start and joins with an empty string argument.
	/// </summary>
	private void OnGameListUpdated()
	{
		if (MonoSingleton<AsmodeeManager>.Instance.ServerConnection.IsStartedGame(GameDetails.game_id))
		{
			MonoSingleton<AsmodeeManager>.Instance.ServerConnection.StartedGameListReceivedEvent -= OnGameListUpdated;
			// Subscribed before JoinGame so the start notification has a handler whenever it
			// arrives.
			MonoSingleton<AsmodeeManager>.Instance.ServerConnection.GameStartEvent += OnGameStarted;

			MonoSingleton<AsmodeeManager>.Instance.ServerConnection.JoinGame(GameDetails.game_id, string.Empty);
		}
		else
		{
			MonoSingleton<AsmodeeManager>.Instance.ServerConnection.GetStartedGameList();
		}
	}

	/// <summary>
	/// Unsubscribes itself so it runs once, then configures the shared game info from the current
	/// game details' configuration bytes before loading.
	/// </summary>
	private void OnGameStarted(GameConfigurationData aGameData)
	{
		MonoSingleton<AsmodeeManager>.Instance.ServerConnection.GameStartEvent -= OnGameStarted;

		GameConfigurationData gameOptions = ByteConverter.ByteArrayToObject<GameConfigurationData>(MonoSingleton<AsmodeeManager>.Instance.ServerConnection.Persistence.CurrentGameDetails.configuration.data);
		((OnitamaGameInfo)MonoSingleton<AsmodeeManager>.Instance.ServerConnection.GameInfo).SetGameInfoByData(gameOptions);

		LoadGame();
	}

	private void LoadGame()
	{
		OnitamaGameInfo gameInfo = (OnitamaGameInfo)MonoSingleton<AsmodeeManager>.Instance.ServerConnection.GameInfo;
		// The first entry of NextPlayers becomes both the proxy and the current local player id,
		// and First throws if that list is empty.
		int localId = MonoSingleton<AsmodeeManager>.Instance.ServerConnection.GameInfo.GameState.Base.NextPlayers.First();
		MonoSingleton<AsmodeeManager>.Instance.ServerConnection.GameInfo.ProxyPlayerLocalId = localId;
		gameInfo.CurrentPlayerLocalId = localId;
		gameInfo.LaunchMethod = IsInviteGame ? ELaunchMethod.FriendGame : ELaunchMethod.OnlineGame;

		// The additive load keeps the menu scene loaded, and OnLoadDone runs when loading ends.
		MonoSingleton<SceneManager>.Instance.LoadScene(EScene.OnitamaGameplay, UnityEngine.SceneManagement.LoadSceneMode.Additive, OnLoadDone);
	}

	private void OnLoadDone()
	{
		// Every screen except loading and background is hidden, and the loading screen is shown if
		// it is not already up.
		MonoSingleton<ScreenManager>.Instance.HideAllScreens(null, new List<EScreen>() { EScreen.LoadingScreen, EScreen.BackgroundScreen });

		if (!MonoSingleton<ScreenManager>.Instance.IsScreenShown(EScreen.LoadingScreen))
		{
			MonoSingleton<ScreenManager>.Instance.ShowScreen(EScreen.LoadingScreen);
		}
	}

	/// <summary>
	/// Chat and options are closed first, and during an ongoing tutorial the join waits for Yes in
	/// a confirmation popup.
	/// </summary>
	public void OnJoinGameButtonTriggered()
	{
		SettingsChatScreen settingsChatScreen = MonoSingleton<ScreenManager>.Instance.GetScreen(EScreen.SettingsChatScreen) as SettingsChatScreen;
		settingsChatScreen.Chat.CloseChatScreen();
		settingsChatScreen.Options.CloseOptionScreen();

		if (MonoSingleton<TutorialManager>.Instance.CurrentTutorial.TutorialIsOngoing)
		{
			GenericPopupInfo popupInfo = new GenericPopupInfo();
			popupInfo.YesButtonCallback += () => JoinGame();
			GenericPopup.Show(EGenericPopupPreset.YesNo, LocalizationInterface.GetLocalizedText("Menus/CancelGame"), LocalizationInterface.GetLocalizedText("Menus/QuitTutorialMessage"), popupInfo);
		}
		else
		{
			JoinGame();
		}
	}

	/// <summary>
	/// A running game is quit first, and the invite is accepted only in its completion callback.
	/// </summary>
	private void JoinGame()
	{
		if (MonoSingleton<GameManager>.Instance.CurrentGame != null)
		{
			MonoSingleton<GameManager>.Instance.CurrentGame.QuitGame(EScreen.LoadingScreen, true, () => 
			{
				AcceptInvite();
			});
		}
		else
		{
			AcceptInvite();
		}
	}

    /// <summary>
    /// Both paths play the accept sound, dim the buttons to 0.75 alpha with input disabled and set
    /// m_AttemptedToJoinGame.
    /// </summary>
    private void AcceptInvite()
    {
        if (!IsInviteGame)
        {
            AudioInterface.PlaySound("Onitama_Accept Invite");
            // In browser mode the join itself is delegated to the server browser.
            m_ServerBrowserScreen.AttemptToJoinGame(GameDetails);
            ButtonsCanvasGroup.interactable = false;
            ButtonsCanvasGroup.alpha = 0.75f;
            m_AttemptedToJoinGame = true;
        }
        else
        {
            AudioInterface.PlaySound("Onitama_Accept Invite");
            // Subscribed before AcceptInvite so the started-game lists that follow drive
            // OnGameListUpdated.
            MonoSingleton<AsmodeeManager>.Instance.ServerConnection.StartedGameListReceivedEvent += OnGameListUpdated;
            if (ButtonsCanvasGroup != null)
            {
                ButtonsCanvasGroup.interactable = false;
                ButtonsCanvasGroup.alpha = 0.75f;
            }
            m_AttemptedToJoinGame = true;
            MonoSingleton<AsmodeeManager>.Instance.ServerConnection.AcceptInvite(GameDetails);
        }
    }

    /// <summary>
    /// Browser mode re-enables the browser's games only when no join was attempted, and invite mode
    /// declines the invitation. Either way the screen hides itself and returns true.
    /// </summary>
    public override bool OnBackButtonClick()
    {
        if (!IsInviteGame)
        {
            if (!m_AttemptedToJoinGame)
            {
                m_ServerBrowserScreen.EnableServerBrowserGames();
            }
        }
        else
        {
            AudioInterface.PlaySound("Onitama_Refuse Invite");
            MonoSingleton<AsmodeeManager>.Instance.ServerConnection.DeclineInvite(GameDetails);
        }
        
        MonoSingleton<ScreenManager>.Instance.HideScreen(this);

        return true;
    }

	public void OnAddFriendButtonTriggered()
	{
		// The button is disabled after one request so the same friend request is not sent again.
		MonoSingleton<AsmodeeManager>.Instance.ServerConnection.AddFriend(m_OpponentUserID);
		AddFriendButton.interactable = false;
	}
}
