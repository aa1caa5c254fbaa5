/*
 * Runs the waiting room after an online game is created, for either a quick match or a friend
 * invite. Initialize fills in the game info and sizes the info panel, and Start subscribes to
 * server, language and network events that OnDestroy removes. For an invite, the game id arrives
 * through OnInviteGameDetailsReceived; an accepted answer runs a countdown, then requests the
 * started game list, and the reply joins that id. When the server starts the matching game,
 * OnGameStarted applies its configuration, finds the opponent and runs the countdown before
 * LoadGame loads the gameplay scene. Losing the network returns to the main menu and leaves the
 * game after the next login.
 */
using AsmodeeNet.RestApi;
using com.zenmerix.async;
using I2.Loc;
using LorvaTor;
using LorvaTor.EltaVio;
using LorvaTor.Localization;
using LorvaTor.ScreenModule;
using LorvaTor.StoreModule;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LobbyScreen : BaseScreen
{
	public TextMeshProUGUI GameName;

	public TextMeshProUGUI GameTimeTxt;

	public TextMeshProUGUI MinimumKarmaTxt;

	public TextMeshProUGUI MinimumRankTxt;

	public GameObject KarmaInfo;

	public GameObject RankedInfo;

	[SerializeField]
	private float m_TopBottomBorderSize = 200f;

	[SerializeField]
	private float m_ElementSize = 100f;

	[SerializeField]
	private float m_ElementSpacing = 50f;

	[Header("Component References")]
	public Button CancelGameButton;

	[Header("Layout Parameters")]
	[SerializeField]
	private LayoutElement m_GameInfoLayoutElement;

	[Header("DLCs")]
	public GameObject DLCContainer;

	public TextMeshProUGUI DLCNameText;

	/// <summary>
	/// Stays -1 until OnInviteGameDetailsReceived stores the created game's id, which JoinGame and
	/// ForfeitGame later use.
	/// </summary>
	private long m_GameId = -1L;

	[Header("Loading Screen")]
	[SerializeField]
	private GameObject LoadingPanel;

	[Header("Opponent Info")]
	[SerializeField]
	private GameObject OpponentJoinGamePanel;

	/// <summary>
	/// Countdown length. StartGameTimerCoroutine decrements this field in place.
	/// </summary>
	[SerializeField]
	private float m_TimerTime;

	[SerializeField]
	private Image m_OpponentAvatar;

	[SerializeField]
	private GameObject m_AddFriendButton;

	[SerializeField]
	private TextMeshProUGUI m_TimerText;

	[SerializeField]
	private TextMeshProUGUI m_OpponentName;

	[SerializeField]
	private TextMeshProUGUI m_OpponentHasJoinedText;

	/// <summary>
	/// Handle of the running countdown, kept so OnDestroy can stop it. It is cleared when the
	/// countdown finishes.
	/// </summary>
	private Coroutine TimerCoroutine;

	/// <summary>
	/// Set in SetOpponentAvatarImage only when that user is not already a friend, and sent by
	/// OnAddFriendButtonClicked.
	/// </summary>
	private int m_OpponentID;

	private OnlineGameParameters m_GameParams;

	private bool m_IsInviteGame;

	/// <summary>
	/// Opponent taken from the started game's player list. It is null until OnGameStarted, and
	/// OnFriendListReceived does nothing while it is null.
	/// </summary>
	private com.zenmerix.Player m_OpponentWhoJoined;

	private void Start()
	{
		MonoSingleton<AsmodeeManager>.Instance.ServerConnection.GameStartEvent += OnGameStarted;
		MonoSingleton<AsmodeeManager>.Instance.ServerConnection.OnInviteAnswerReceived += OnInviteAnswered;
		MonoSingleton<AsmodeeManager>.Instance.ServerConnection.FriendListReceivedEvent += OnFriendListReceived;
		MonoSingleton<AsmodeeManager>.Instance.ServerConnection.OnInviteGameDetailsReceivedForInviter += OnInviteGameDetailsReceived;
		LocalizationInterface.OnLanguageChanged += LobbyLanguageUpdate;
		MonoSingleton<NetworkChecker>.Instance.OnPingValueChanged += OnNetworkConnectionChangedHandler;
		m_OpponentHasJoinedText.gameObject.SetActive(value: false);
		m_OpponentWhoJoined = null;
	}

	protected override void OnDestroy()
	{
		if (TimerCoroutine != null)
		{
			StopCoroutine(TimerCoroutine);
		}
		base.OnDestroy();
		if (MonoSingleton<AsmodeeManager>.IsInstantiated)
		{
			MonoSingleton<AsmodeeManager>.Instance.ServerConnection.GameStartEvent -= OnGameStarted;
			MonoSingleton<AsmodeeManager>.Instance.ServerConnection.OnInviteAnswerReceived -= OnInviteAnswered;
			// StartedGameListReceivedEvent is only subscribed when the invite countdown ends.
			// Removing a handler that was never added has no effect.
			MonoSingleton<AsmodeeManager>.Instance.ServerConnection.StartedGameListReceivedEvent -= OnGameListUpdated;
			MonoSingleton<AsmodeeManager>.Instance.ServerConnection.FriendListReceivedEvent -= OnFriendListReceived;
			MonoSingleton<AsmodeeManager>.Instance.ServerConnection.OnInviteGameDetailsReceivedForInviter -= OnInviteGameDetailsReceived;
		}
		LocalizationInterface.OnLanguageChanged -= LobbyLanguageUpdate;
		if (MonoSingleton<NetworkChecker>.IsInstantiated)
		{
			MonoSingleton<NetworkChecker>.Instance.OnPingValueChanged -= OnNetworkConnectionChangedHandler;
		}
	}

	private void OnFriendListReceived()
	{
		if (m_OpponentWhoJoined != null)
		{
			// Shows the add-friend button only when no friend in the refreshed list has the joined
			// opponent's id.
			m_AddFriendButton.gameObject.SetActive(!MonoSingleton<AsmodeeManager>.Instance.ServerConnection.FriendList.Exists((Player p) => p.DowPlayer.w_w_w_id == m_OpponentWhoJoined.w_w_w_id));
		}
	}

	private void LobbyLanguageUpdate(string aLanguage)
	{
		// Rebuilds the time text only after Initialize has set the game parameters.
		if (m_GameParams != null)
		{
			SetTimeUnit();
		}
	}

	private void SetTimeUnit()
	{
		// Values of 3600 and above take the hours abbreviation and lower values take minutes. For
		// example, 3600 picks hours and 3599 picks minutes, and the number itself comes from
		// GetTimeString.
		string timeUnit = (m_GameParams.GameTime >= 3600) ? LocalizationInterface.GetLocalizedText("Menus/HoursAbbreviation") : LocalizationInterface.GetLocalizedText("Menus/MinutesAbbreviation");
		GameTimeTxt.text = OnlineGameParameters.GetTimeString(m_GameParams.GameTime) + timeUnit;
	}

	public void Initialize(OnlineGameParameters aGameParams, EScreen aFromScreen, bool aIsInviteGame, ChatUser aOpponent = null)
	{
		m_GameParams = aGameParams;
		m_IsInviteGame = aIsInviteGame;
		GameName.text = aGameParams.GameName;
		SetTimeUnit();
		m_AddFriendButton.gameObject.SetActive(value: false);
		// infoHeight starts at one row plus the top and bottom borders. A row plus spacing is added
		// when both karma and ranked info show, and again when a deck add-on is listed.
		float infoHeight = m_ElementSize + m_TopBottomBorderSize;
		// Karma is shown out of 5, so a MinimumKarma of 3 gives "3/5".
		MinimumKarmaTxt.text = $"{aGameParams.MinimumKarma}/5";
		KarmaInfo.SetActive(aGameParams.UseKarma);
		RankedInfo.SetActive(aGameParams.IsRankedGame);
		if (KarmaInfo.activeSelf && RankedInfo.activeSelf)
		{
			infoHeight += (m_ElementSize + m_ElementSpacing);
		}
		if (aGameParams.IsRankedGame)
		{
			MinimumRankTxt.text = aGameParams.MinimumRank.ToString();
		}
		else
		{
			// Unranked games show a localized "any rank" term instead of a number.
			MinimumRankTxt.GetComponent<Localize>().SetTerm("Menus/AnyRank");
		}
		// Quick games show the loading panel, while invite games show the opponent panel with a
		// waiting message.
		LoadingPanel.SetActive(!aIsInviteGame);
		OpponentJoinGamePanel.SetActive(aIsInviteGame);
		m_TimerText.gameObject.SetActive(value: false);
		if (aIsInviteGame)
		{
			MonoSingleton<AsmodeeManager>.Instance.RestApi.FetchUserInfo(m_GameParams.SelectedFriendWwwId, SetOpponentAvatarImage);
			// aOpponent is dereferenced here, so invite callers must pass it even though it
			// defaults to null.
			m_OpponentName.text = string.Format(LocalizationInterface.GetLocalizedText("Menus/WaitingOpponentAnswer"), aOpponent.Player.DowPlayer.name);
			m_TimerText.text = string.Empty;
		}
		// Maps each selected DLC id to its store product and keeps only the deck products.
		List<StoreProductData> deckDLCs = (from dlc in (from dlc in aGameParams.DLCsSelected
					select MonoSingleton<StoreManager>.Instance.GetProduct((EStoreProductId)dlc)).ToList()
			where dlc.ProductCategory == EStoreProductCategory.Deck
			select dlc).ToList();
		DLCContainer.SetActive(deckDLCs.Count > 0);
		if (deckDLCs.Count > 0)
		{
			infoHeight += (m_ElementSize + m_ElementSpacing);
			StringBuilder stringBuilder = new StringBuilder();
			if (OnitamaApplicationManager.Instance.Configuration.Settings.UseBaseDeck)
			{
				stringBuilder.Append(LocalizationInterface.GetLocalizedText("Menus/BaseDeckAnd"));
			}
			// Names only the first deck product, prefixed by the base-deck text when the settings
			// use the base deck.
			stringBuilder.Append(LocalizationInterface.GetLocalizedText(deckDLCs[0].Name_LocalizationCategory + "/" + deckDLCs[0].Name_LocalizationKey));
			DLCNameText.text = stringBuilder.ToString();
		}
		// With the default sizes (element 100, border 200, spacing 50) the height is 300. It
		// becomes 450 with both karma and ranked info, and 600 when a deck add-on is also listed.
		m_GameInfoLayoutElement.preferredHeight = infoHeight;
	}

	private void OnInviteAnswered(InvitationAnsweredRequest aInvite)
	{
		// Ignores answers from anyone other than the invited friend.
		if (m_GameParams.SelectedFriendWwwId != aInvite.invitee.w_w_w_id)
		{
			return;
		}
		if (!aInvite.accept)
		{
			// A declined invite leaves the game before the popup, and OK on the popup goes back to
			// the previous screen without cancelling the game again.
			MonoSingleton<AsmodeeManager>.Instance.ServerConnection.LeaveGame(aCancel: true, aCanceledByPlayer: true);
			GenericPopupInfo genericPopupInfo = new GenericPopupInfo();
			genericPopupInfo.YesButtonCallback = (Action)Delegate.Combine(genericPopupInfo.YesButtonCallback, (Action)delegate
			{
				base.OnBackButtonClick();
			});
			GenericPopup.Show(EGenericPopupPreset.OkOnly, LocalizationInterface.GetLocalizedText("Menus/Create"), LocalizationInterface.GetLocalizedText("Menus/OpponentDeclinedInvitation"), genericPopupInfo);
		}
		else
		{
			// Locks cancel and back for the countdown, and OnBackButtonClick checks
			// AndroidBackButton.interactable to swallow back presses.
			CancelGameButton.interactable = false;
			AndroidBackButton.interactable = false;
			// When the countdown ends, the callback subscribes before requesting the list, so the
			// reply reaches OnGameListUpdated.
			TimerCoroutine = StartCoroutine(StartGameTimerCoroutine(aInvite.invitee.w_w_w_id, delegate
			{
				MonoSingleton<AsmodeeManager>.Instance.ServerConnection.StartedGameListReceivedEvent += OnGameListUpdated;
				MonoSingleton<AsmodeeManager>.Instance.ServerConnection.GetStartedGameList();
			}));
		}
	}

	private void SetOpponentAvatarImage(User aUserInfo)
	{
		// For quick games the name comes from the fetched profile and the "has joined" text is
		// shown. Invite games keep the text set in Initialize.
		if (!m_IsInviteGame)
		{
			m_OpponentName.text = aUserInfo.LoginName;
			m_OpponentHasJoinedText.gameObject.SetActive(value: true);
		}
		if (!MonoSingleton<AsmodeeManager>.Instance.ServerConnection.FriendList.Exists((Player p) => p.DowPlayer.w_w_w_id == aUserInfo.UserId))
		{
			m_AddFriendButton.SetActive(value: true);
			m_OpponentID = aUserInfo.UserId;
		}
		else
		{
			m_AddFriendButton.SetActive(value: false);
		}
		// The neutral default avatar is not fetched, so the image keeps its current sprite.
		if (!aUserInfo.Avatar.EndsWith("/avatar-neutral.jpg"))
		{
			MonoSingleton<AsmodeeManager>.Instance.ServerConnection.FetchPlayerAvatar(aUserInfo.Avatar, aUserInfo.UserId, delegate(Sprite sprite)
			{
				// The fetch callback can arrive after the screen is gone, and Unity's null check
				// skips the sprite assignment then.
				if (m_OpponentAvatar != null)
				{
					m_OpponentAvatar.sprite = sprite;
				}
			});
		}
	}

	private IEnumerator StartGameTimerCoroutine(int aOpponentWWWID, Action Callback)
	{
		// This is also reached from OnGameStarted, which does not lock the cancel button itself.
		CancelGameButton.interactable = false;
		m_AddFriendButton.SetActive(value: false);
		LoadingPanel.SetActive(value: false);
		OpponentJoinGamePanel.SetActive(value: true);
		MonoSingleton<AsmodeeManager>.Instance.RestApi.FetchUserInfo(aOpponentWWWID, SetOpponentAvatarImage);
		m_TimerText.gameObject.SetActive(value: true);
		WaitForSeconds wait = new WaitForSeconds(1f);
		// With m_TimerTime set to 3, the text shows 3, 2 and 1 one second apart, and the callback
		// runs after the third wait. A value of 2.5 would show 2, 1 and 0.
		while (m_TimerTime > 0f)
		{
			string text = LocalizationInterface.GetLocalizedText("Menus/StartingGameTimer");
			m_TimerText.text = text.Replace("{0}", ((int)m_TimerTime).ToString());
			yield return wait;
			m_TimerTime -= 1f;
		}
		// Cleared before the callback runs, so OnDestroy never stops a coroutine that has already
		// finished.
		TimerCoroutine = null;
		Callback?.Invoke();
	}

	private void OnGameListUpdated()
	{
		// Unsubscribes first, so each list request leads to at most one join.
		MonoSingleton<AsmodeeManager>.Instance.ServerConnection.StartedGameListReceivedEvent -= OnGameListUpdated;
		MonoSingleton<AsmodeeManager>.Instance.ServerConnection.JoinGame(m_GameId, string.Empty);
	}

	private void OnGameStarted(GameConfigurationData aGameData)
	{
		// Ignores start events for any game other than the one in the current game details.
		if (MonoSingleton<AsmodeeManager>.Instance.ServerConnection.GameInfo.GameID != MonoSingleton<AsmodeeManager>.Instance.ServerConnection.Persistence.CurrentGameDetails.game_id)
		{
			return;
		}
		// Deserializes the stored configuration bytes and applies them to the shared game info
		// before the scene loads.
		GameConfigurationData gameOptions = ByteConverter.ByteArrayToObject<GameConfigurationData>(MonoSingleton<AsmodeeManager>.Instance.ServerConnection.Persistence.CurrentGameDetails.configuration.data);
		((OnitamaGameInfo)MonoSingleton<AsmodeeManager>.Instance.ServerConnection.GameInfo).SetGameInfoByData(gameOptions);
		// The opponent is the first player whose id differs from the connected player's id.
		m_OpponentWhoJoined = MonoSingleton<AsmodeeManager>.Instance.ServerConnection.Persistence.CurrentGameDetails.players.Find((com.zenmerix.Player p) => p.w_w_w_id != MonoSingleton<AsmodeeManager>.Instance.ServerConnection.Persistence.ConnectedPlayer.w_w_w_id);
		if (!m_IsInviteGame)
		{
			m_OpponentName.text = m_OpponentWhoJoined.name;
			m_OpponentHasJoinedText.gameObject.SetActive(value: true);
		}
		if (!MonoSingleton<AsmodeeManager>.Instance.ServerConnection.FriendList.Exists((Player p) => p.DowPlayer.w_w_w_id == m_OpponentWhoJoined.w_w_w_id))
		{
			m_AddFriendButton.gameObject.SetActive(value: true);
		}
		TimerCoroutine = StartCoroutine(StartGameTimerCoroutine(m_OpponentWhoJoined.w_w_w_id, LoadGame));
	}

	private void LoadGame()
	{
		LorvaTor.EltaVio.GameInfo gameInfo = MonoSingleton<AsmodeeManager>.Instance.ServerConnection.GameInfo;
		// The first of the game state's next players becomes both the proxy and the current local
		// player id.
		int localId = MonoSingleton<AsmodeeManager>.Instance.ServerConnection.GameInfo.GameState.Base.NextPlayers.First();
		MonoSingleton<AsmodeeManager>.Instance.ServerConnection.GameInfo.ProxyPlayerLocalId = localId;
		gameInfo.CurrentPlayerLocalId = localId;
		((OnitamaGameInfo)MonoSingleton<AsmodeeManager>.Instance.ServerConnection.GameInfo).LaunchMethod = ((!m_IsInviteGame) ? ELaunchMethod.EQuick : ELaunchMethod.EInvite);
		// Loads the scene additively, and OnLoadDone runs once it is loaded.
		MonoSingleton<LorvaTor.ScreenModule.SceneManager>.Instance.LoadScene(EScene.OnitamaGameplay, LoadSceneMode.Additive, OnLoadDone);
	}

	private void OnLoadDone()
	{
		MonoSingleton<ScreenManager>.Instance.HideScreen(this, false);
		MonoSingleton<ScreenManager>.Instance.ShowScreen(EScreen.LoadingScreen, null);
	}

	private void OnInviteGameDetailsReceived(GameDetails aGameDetails)
	{
		m_GameId = aGameDetails.game_id;
	}

	private void OnNetworkConnectionChangedHandler(bool aHasNetworkConnection)
	{
		// Only a lost connection is handled, and regaining it does nothing here.
		if (!aHasNetworkConnection)
		{
			MonoSingleton<ScreenManager>.Instance.HideAllScreens();
			if (MonoSingleton<GameManager>.Instance.CurrentGame != null)
			{
				MonoSingleton<GameManager>.Instance.CurrentGame.GameInfo.Reset();
				MonoSingleton<GameManager>.Instance.CurrentGame.QuitGame(EScreen.MainMenuScreen);
			}
			else if (!MonoSingleton<ScreenManager>.Instance.IsScreenShown(EScreen.MainMenuScreen))
			{
				MonoSingleton<ScreenManager>.Instance.ShowScreen(EScreen.MainMenuScreen);
			}
			// The handler unsubscribes itself after the next login status change. It leaves the
			// game only if login succeeded and current game details still exist.
			MonoSingleton<AsmodeeManager>.Instance.ServerConnection.OnLoginStatusChanged += LeaveGameAfterReconnecting;
			GenericPopup.Show(EGenericPopupPreset.OkOnly, LocalizationInterface.GetLocalizedText("ErrorMsg/NoConnection"), LocalizationInterface.GetLocalizedText("ErrorMsg/ConnectionRequired"), new GenericPopupInfo());
		}
	}

	private void LeaveGameAfterReconnecting(bool aLoginStatus)
	{
		if (aLoginStatus && MonoSingleton<AsmodeeManager>.Instance.ServerConnection.Persistence.CurrentGameDetails != null)
		{
			MonoSingleton<AsmodeeManager>.Instance.ServerConnection.LeaveGame(aCancel: true, aCanceledByPlayer: false);
		}
		MonoSingleton<AsmodeeManager>.Instance.ServerConnection.OnLoginStatusChanged -= LeaveGameAfterReconnecting;
	}

	public void OnCancelGameButtonTriggered()
	{
		if (m_IsInviteGame)
		{
			// Invite games are forfeited by game id, while quick games are left as cancelled by
			// the player.
			MonoSingleton<AsmodeeManager>.Instance.ServerConnection.ForfeitGame(m_GameId);
		}
		else
		{
			MonoSingleton<AsmodeeManager>.Instance.ServerConnection.LeaveGame(aCancel: true, aCanceledByPlayer: true);
		}
		base.OnBackButtonClick();
	}

	public override bool OnBackButtonClick()
	{
		// While the countdown has locked the back button, back presses are consumed without
		// cancelling.
		if (!AndroidBackButton.interactable)
		{
			return true;
		}
		OnCancelGameButtonTriggered();
		return true;
	}

	public void OnAddFriendButtonClicked()
	{
		MonoSingleton<AsmodeeManager>.Instance.ServerConnection.AddFriend(m_OpponentID);
		// Disables the button after one request, so a single opponent is only sent one friend
		// request from here.
		m_AddFriendButton.GetComponent<Button>().interactable = false;
	}
}
