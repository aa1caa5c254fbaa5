using System.Linq;
using AsmodeeNet.RestApi;
using LorvaTor;
using LorvaTor.EltaVio;
using LorvaTor.Localization;
using LorvaTor.ScreenModule;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Represents one user in the chat
/// Only appears in the chat screen. 
/// </summary>
public class ChatUser : MonoBehaviour
{
	[Header("Player Info")]
	public TextMeshProUGUI PlayerName;
	public TextMeshProUGUI PlayerRank;
	public GameObject SelectedObj;
	
	[Header("Friend")]
	public GameObject FriendIcon;
	public GameObject IgnoreIcon;

	[Header("Connectivity")]
	public Image ConnectionIcon;
	public Sprite ConnectedSpriteIcon;
	public Sprite DisconnectedSpriteIcon;

	public GameObject UserGlow;

	public Player Player { get; private set; }

	public event System.Action<ChatUser> SelectedUser;
	public event System.Action<ChatUser> DeselectedUser;
	
	private FetchRank m_Ranking;

	/// <summary>
	/// Initializes the specified player.
	/// </summary>
	/// <param name="aPlayer">A player.</param>
	public void Initialize(Player aPlayer)
	{
		Player = aPlayer;

		PlayerName.text = Player.DowPlayer.name;
		
		// Cleared until the asynchronous rank request calls ShowRanking.
		PlayerRank.text = string.Empty;
		MonoSingleton<AsmodeeManager>.Instance.RestApi.GetUserRankInfo(Player.DowPlayer.w_w_w_id, ShowRanking);

		// Make sure sprite swap works in this scene
		if( GameManager.Instance.CurrentGame != null)
			TriggerSpriteSwaps(GameManager.Instance.CurrentGame.GameInfo.SkinSettings.StoreID);

		if (UserGlow)
			UserGlow.SetActive(false);

		MonoSingleton<AsmodeeManager>.Instance.ServerConnection.FriendListReceivedEvent += OnFriendIgnoreListReceivedHandler;
		MonoSingleton<AsmodeeManager>.Instance.ServerConnection.IgnoreListReceivedEvent += OnFriendIgnoreListReceivedHandler;
		MonoSingleton<AsmodeeManager>.Instance.ServerConnection.PlayerInMainLobbyReplaced += OnLobbyPlayerChange;
		MonoSingleton<AsmodeeManager>.Instance.ServerConnection.PlayerInMainLobbyAdded += OnLobbyPlayerChange;
		MonoSingleton<AsmodeeManager>.Instance.ServerConnection.PlayerInMainLobbyRemoved += OnLobbyPlayerChange;

		// Applies current friend/ignore and lobby state now instead of waiting for the next event.
		OnFriendIgnoreListReceivedHandler();
		OnLobbyPlayerChange(Player);
	}

	/// <summary>
	/// Raises the lobby player change event.
	/// </summary>
	/// <param name="aPlayerLobbyChange">A player lobby change.</param>
	private void OnLobbyPlayerChange(Player aPlayerLobbyChange)
	{
		if (Player == null)
			return;
			
		// Lobby events fire for every player; only changes to this user update the icon.
		if (aPlayerLobbyChange.DowPlayer.w_w_w_id == Player.DowPlayer.w_w_w_id)
		{
			SetConnectedImage(Player.DowPlayer.w_w_w_id);
		}
	}

	/// <summary>
	/// Sets the connected image.
	/// </summary>
	/// <param name="aUserID">The Url ID of a user.</param>
	private void SetConnectedImage(int aUserID)
	{
		if (ConnectionIcon == null)
			return;
			
		ConnectionIcon.gameObject.SetActive(true);
		// Online means present in the main lobby player list.
		ConnectionIcon.sprite = MonoSingleton<AsmodeeManager>.Instance.ServerConnection.MainLobbyPlayerList.Exists(p => p.DowPlayer.w_w_w_id == aUserID) ? 
                                ConnectedSpriteIcon : DisconnectedSpriteIcon;
	}
	
	/// <summary>
	/// Triggers the sprite swaps.
	/// </summary>
	/// <param name="aSkinID">The set skin ID.</param>
	public void TriggerSpriteSwaps(EStoreProductId aSkinID)
	{
		var allSwappers = GetComponentsInChildren<SkinSwapper>(true).ToList();
		foreach (SkinSwapper swapper in allSwappers)
		{
			swapper.TriggerSkinSwap(aSkinID);
		}
	}

	private void OnDestroy()
	{
		// Skipped when the manager is already gone or Initialize never ran, so no handlers were
		// added.
		if (MonoSingleton<AsmodeeManager>.IsInstantiated && Player != null)
		{
			MonoSingleton<AsmodeeManager>.Instance.ServerConnection.FriendListReceivedEvent -= OnFriendIgnoreListReceivedHandler;
			MonoSingleton<AsmodeeManager>.Instance.ServerConnection.IgnoreListReceivedEvent -= OnFriendIgnoreListReceivedHandler;
			MonoSingleton<AsmodeeManager>.Instance.ServerConnection.PlayerInMainLobbyReplaced -= OnLobbyPlayerChange;
			MonoSingleton<AsmodeeManager>.Instance.ServerConnection.PlayerInMainLobbyAdded -= OnLobbyPlayerChange;
			MonoSingleton<AsmodeeManager>.Instance.ServerConnection.PlayerInMainLobbyRemoved -= OnLobbyPlayerChange;
		}
	}
	
	/// <summary>
	/// Raises the friend ignore list received handler.
	/// </summary>
	private void OnFriendIgnoreListReceivedHandler()
	{
		if (IgnoreIcon == null)
			return;
			
		if (UserGlow)
			UserGlow.SetActive(SelectedObj.activeSelf);

		FriendIcon.SetActive(false);
		IgnoreIcon.SetActive(false);
		
		if (Player != null)
		{
			// Friend takes priority: a user on both lists shows only the friend icon.
			var isFriend = MonoSingleton<AsmodeeManager>.Instance.ServerConnection.FriendList.Exists(f => f.DowPlayer.w_w_w_id == Player.DowPlayer.w_w_w_id);
			if (isFriend)
			{
				FriendIcon.SetActive(true);
				return;
			}

			var isIgnored = MonoSingleton<AsmodeeManager>.Instance.ServerConnection.IgnoreList.Exists(f => f.DowPlayer.w_w_w_id == Player.DowPlayer.w_w_w_id);
			if (isIgnored)
			{
				IgnoreIcon.SetActive(true);
			}
		}	
	}

	/// <summary>
	/// Shows the ranking.
	/// </summary>
	/// <param name="aRankInfo">Player rank info.</param>
	private void ShowRanking(FetchRank aRankInfo)
	{
		m_Ranking = aRankInfo;
		// Players with fewer than 20 games or no positive rank show as unranked.
		PlayerRank.text = aRankInfo.NbGames < AsmodeeManager.NB_GAMES_FOR_RANKING || aRankInfo.Rank <= 0 ? LocalizationInterface.GetLocalizedText("Menus/Unranked") : "#" + aRankInfo.Rank;
	}

	/// <summary>
	/// Refreshes the player ranking
	/// </summary>
	public void RefreshRanking()
	{
		// Reapplies the cached rank, e.g. so the unranked text picks up a new language.
		if (m_Ranking != null)
			ShowRanking(m_Ranking);
	}

	/// <summary>
	/// Raises the player icon button triggered event. Opens the player profile screen.
	/// </summary>
	public void OnPlayerIconButtonTriggered()
	{
		var playerProfileScreen = MonoSingleton<ScreenManager>.Instance.ShowScreen(EScreen.PlayerProfilePopupScreen).GetComponent<PlayerProfilePopupScreen>();
		playerProfileScreen.Initialize(Player);
	}

	/// <summary>
	/// Determines whether this instance is selected.
	/// </summary>
	/// <returns><c>true</c> if this instance is selected; otherwise, <c>false</c>.</returns>
	public bool IsSelected()
	{
		return SelectedObj.activeSelf;
	}

	/// <summary>
	/// Forces the selection param aSelected.
	/// </summary>
	/// <param name="aSelected">If set to <c>true</c> a selected.</param>
	public void ForceSelection(bool aSelected)
	{
		SelectedObj.SetActive(aSelected);
		
		if (UserGlow)
			UserGlow.SetActive(SelectedObj.activeSelf);
	}
	
	/// <summary>
	/// Toggles the select. Activates SelectedIcon and invokes the delegate SelectedUser.
	/// </summary>
	public void ToggleSelect()
	{
		if (SelectedObj)
		{
			// Flips the selection first, so the event raised below matches the new state.
			ForceSelection(!SelectedObj.activeSelf);

			if (SelectedObj.activeSelf)
			{
				if (SelectedUser != null)
					SelectedUser(this);
			}
			else
			{
				if (DeselectedUser != null)
					DeselectedUser(this);
			}
		}
	}
}
