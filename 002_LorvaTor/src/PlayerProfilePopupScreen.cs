/*
 * Pop-up profile card for one player, filled either from a lobby Player or from a leaderboard
 * FetchGameRank entry. Both paths end in SetPlayer, which writes the stats, requests user info for
 * the avatar and refreshes the friend and ignore state. The server connection's friend, ignore and
 * lobby events all update the card while it is open. m_UserID is the key that every handler
 * compares against, and cached rank data lets a language change redraw the localized "Unranked"
 * texts.
 */
using LorvaTor;
using LorvaTor.EltaVio;
using LorvaTor.Localization;
using LorvaTor.ScreenModule;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;
using TMPro;
using AsmodeeNet.RestApi;
using System;
using Random = UnityEngine.Random;

public class PlayerProfilePopupScreen : BaseScreen
{
    public TextMeshProUGUI PlayerName;
    public Image PlayerAvatar;
    public TextMeshProUGUI KarmaText;
    public TextMeshProUGUI RankingText;
    public TextMeshProUGUI GamesPlayedText;
    public TextMeshProUGUI LeaderboardRankText;
    public Image ConnectedIcon;
    public Sprite ConnectedSpriteIcon;
    public Sprite DisconnectedSpriteIcon;
    public GameObject AddFriendSelectionGlow;
    public GameObject AddIgnoreSelectionGlow;
    public CanvasGroup AddFriendButtonCanvasGroup;
    public CanvasGroup RemoveFriendButtonCanvasGroup;

    [SerializeField] GameObject FriendIcon;
    [SerializeField] GameObject IgnoreIcon;

    /// <summary>
    /// True when the card shows the logged-in player; set in SetPlayer and used there to hide the
    /// friend buttons.
    /// </summary>
    bool m_UserIsConnectedPlayer;
    Player m_User;
    /// <summary>
    /// Account id of the shown user, matched against DowPlayer.w_w_w_id in every list lookup.
    /// Initialize(Player) does not set it, so it is filled only once SetPlayer runs after the rank
    /// reply.
    /// </summary>
    int m_UserID;
    /// <summary>
    /// Rank data cached for language changes; when both caches are set, this one is preferred over
    /// m_UserGameRank.
    /// </summary>
    FetchRank m_UserRank;
    FetchGameRank m_UserGameRank;
    /// <summary>
    /// A user whose avatar equals this value keeps the sprite the Image already shows, and no
    /// avatar fetch is made.
    /// </summary>
    const string DEFAULT_AVATAR_PATH = "https://cdn.avatars.example/images/avatars/avatar-neutral.jpg";

    void Awake()
    {
        // Hidden until SetConnectedImage runs, so the card shows no online or offline state before
        // a user is known.
        base.Awake();
        //Hide "Playing" icon at the start
        ConnectedIcon.gameObject.SetActive(false);
    }

    void Start()
    {
        // The friend and ignore lists arrive asynchronously after add or remove requests, and
        // lobby changes alter the online icon, so these events keep an open card current.
        LocalizationInterface.OnLanguageChanged += PlayerProfileLanguageUpdate;
        AsmodeeManager.Instance.ServerConnection.FriendListReceivedEvent += OnFriendListReceived;
        AsmodeeManager.Instance.ServerConnection.IgnoreListReceivedEvent += OnIgnoreListReceived;

        AsmodeeManager.Instance.ServerConnection.PlayerInMainLobbyReplaced += OnLobbyPlayerChange;
        AsmodeeManager.Instance.ServerConnection.PlayerInMainLobbyAdded += OnLobbyPlayerChange;
        AsmodeeManager.Instance.ServerConnection.PlayerInMainLobbyRemoved += OnLobbyPlayerChange;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        LocalizationInterface.OnLanguageChanged -= PlayerProfileLanguageUpdate;

        // The manager may already be destroyed during shutdown, so its events are only
        // unsubscribed while it still exists.
        if (AsmodeeManager.IsInstantiated)
        {
            AsmodeeManager.Instance.ServerConnection.FriendListReceivedEvent -= OnFriendListReceived;
            AsmodeeManager.Instance.ServerConnection.IgnoreListReceivedEvent -= OnIgnoreListReceived;

            AsmodeeManager.Instance.ServerConnection.PlayerInMainLobbyReplaced -= OnLobbyPlayerChange;
            AsmodeeManager.Instance.ServerConnection.PlayerInMainLobbyAdded -= OnLobbyPlayerChange;
            AsmodeeManager.Instance.ServerConnection.PlayerInMainLobbyRemoved -= OnLobbyPlayerChange;
        }
    }

///////////////////////////
/// 	  Methods		///
/////////////////////////
    public void Initialize(Player aPlayer)
    {
        // Lobby entry point. A player without a DowPlayer gets no name, no online icon and no rank
        // request, so the card keeps its previous contents. Otherwise, the rank reply goes to
        // OnUserRankDataReceived, which fills the stats.
        m_User = aPlayer;

        // DowPlayer may be null here: such a player has no account to show or ask ranks for.
        if (m_User.DowPlayer != null)
        {
            SetConnectedImage(m_User.DowPlayer.w_w_w_id);
        }

        if (aPlayer.DowPlayer != null)
            PlayerName.text = aPlayer.DowPlayer.name;

        if (aPlayer.DowPlayer != null)
            AsmodeeManager.Instance.RestApi.GetUserRankInfo(aPlayer.DowPlayer.w_w_w_id, OnUserRankDataReceived);
    }

    /// <summary>
    /// Leaderboard entry point: the rank data is already at hand, so SetPlayer runs immediately
    /// without waiting for a rank request.
    /// </summary>
    public void Initialize(FetchGameRank aUserInfo)
    {
        m_UserID = aUserInfo.Id;
        m_UserGameRank = aUserInfo;
        SetConnectedImage(m_UserID);

        // Non-positive values fall back to defaults: karma 50 (shown as 3), score 1500 and rank 0.
        SetPlayer(
            aUserInfo.Id,
            aUserInfo.Name,
            aUserInfo.Karma <= 0 ? 50 : aUserInfo.Karma,
            aUserInfo.Score <= 0 ? 1500 : aUserInfo.Score,
            aUserInfo.NbGames,
            aUserInfo.Rank <= 0 ? 0 : aUserInfo.Rank
        );
    }

    void OnLobbyPlayerChange(Player aPlayerLobbyChange)
    {
        // Any add, remove or replace in the main lobby re-evaluates the icon, but only when the
        // changed player is the one on this card.
        if (aPlayerLobbyChange.DowPlayer.w_w_w_id == m_UserID)
        {
            SetConnectedImage(m_UserID);
        }
    }

    void OnUserRankDataReceived(FetchRank aRankInfo)
    {
        // A null reply leaves the card as it was, with name and online icon from Initialize and no
        // stats.
        if (aRankInfo != null)
        {
            m_UserRank = aRankInfo;
            SetPlayer(
            aRankInfo.Id,
            aRankInfo.Name,
            aRankInfo.Karma <= 0 ? 50 : aRankInfo.Karma,
            aRankInfo.Score <= 0 ? 1500 : aRankInfo.Score,
            aRankInfo.NbGames,
            aRankInfo.Rank <= 0 ? 0 : aRankInfo.Rank
            );
        }
    }

    /// <summary>
    /// Redraws with cached data so the "Unranked" texts use the new language; this also sends a new
    /// user-info request through SetPlayer.
    /// </summary>
    void PlayerProfileLanguageUpdate(string aLanguage)
    {
        if (m_UserRank != null)
        {
            OnUserRankDataReceived(m_UserRank);
        }
        else if (m_UserGameRank != null)
        {
            SetPlayer(
                m_UserGameRank.Id,
                m_UserGameRank.Name,
                m_UserGameRank.Karma <= 0 ? 50 : m_UserGameRank.Karma,
                m_UserGameRank.Score <= 0 ? 1500 : m_UserGameRank.Score,
                m_UserGameRank.NbGames,
                m_UserGameRank.Rank <= 0 ? 0 : m_UserGameRank.Rank
            );
        }
    }

    /// <summary>
    /// Common sink for both entry points and for language changes. It sets m_UserID before any list
    /// lookup, so the online icon and friend/ignore state follow the new id.
    /// </summary>
    void SetPlayer(int aId, string aName, int aKarma, int aScore, int aNbGames, int aRank)
    {
        // Starts the avatar lookup; its reply is handled in OnUserInfoReceived, independently of
        // the text written below.
        AsmodeeManager.Instance.RestApi.FetchUserInfo(aId, OnUserInfoReceived);

        m_UserID = aId;

        SetConnectedImage(m_UserID);

        // Below the server's game threshold, both score and leaderboard rank show the localized
        // "Unranked" text, while games played still shows the real count.
        bool isUserRanked = aNbGames >= AsmodeeManager.NB_GAMES_FOR_RANKING;

        PlayerName.text = aName;
        // Karma maps to a 1–5 value: 50 → 50/20+1 = 3; 95 → 4+1 = 5; 100 → 6, capped at 5; 0
        // becomes 50 upstream and shows 3.
        KarmaText.text = Mathf.Min(aKarma / 20 + 1, 5).ToString();
        RankingText.text = isUserRanked ? aScore.ToString() : LocalizationInterface.GetLocalizedText("Menus/Unranked");
        GamesPlayedText.text = aNbGames.ToString();
        LeaderboardRankText.text = isUserRanked ? aRank.ToString() : LocalizationInterface.GetLocalizedText("Menus/Unranked");


        // A null connected player (not logged in) counts as not being this user.
        m_UserIsConnectedPlayer = AsmodeeManager.Instance.ServerConnection.Persistence.ConnectedPlayer != null && AsmodeeManager.Instance.ServerConnection.Persistence.ConnectedPlayer.id == aId;

        if (m_UserIsConnectedPlayer)
        {
            // Own profile: both friend buttons are made invisible and ignore clicks and raycasts.
            AddFriendButtonCanvasGroup.alpha = RemoveFriendButtonCanvasGroup.alpha = 0;
            AddFriendButtonCanvasGroup.interactable = RemoveFriendButtonCanvasGroup.interactable = AddFriendButtonCanvasGroup.blocksRaycasts = RemoveFriendButtonCanvasGroup.blocksRaycasts = false;
        }
        else
        {
            // Uses the lists already held by the connection, so no server request is needed to
            // draw the current friend and ignore state. Because the ignore check runs second, a
            // user found in both lists ends with only the ignore icon showing.
            OnFriendListReceived();
            OnIgnoreListReceived();
        }
    }

    void OnUserInfoReceived(User aUser)
    {
        if (aUser.Avatar != DEFAULT_AVATAR_PATH)
        {
            // The avatar arrives asynchronously and is only assigned to the Image once the
            // callback fires.
            AsmodeeManager.Instance.ServerConnection.FetchPlayerAvatar(aUser.Avatar, aUser.UserId, (Sprite sprite) =>
            {
                PlayerAvatar.sprite = sprite;
            });
        }
    }

    void OnFriendListReceived()
    {
        // Also called directly from SetPlayer, so it reads the connection's current list rather
        // than event data.
        bool isFriend = AsmodeeManager.Instance.ServerConnection.FriendList.Exists((p) => p.DowPlayer.w_w_w_id == m_UserID);
        AddFriendSelectionGlow.SetActive(isFriend);
        FriendIcon.SetActive(isFriend);
        // The friend and ignore icons are mutually exclusive; the glows are not, so each glow
        // reflects only its own list.
        if (isFriend)
        {
            IgnoreIcon.SetActive(false);
        }
    }

    void OnIgnoreListReceived()
    {
        bool isIgnore = AsmodeeManager.Instance.ServerConnection.IgnoreList.Exists((p) => p.DowPlayer.w_w_w_id == m_UserID);
        AddIgnoreSelectionGlow.SetActive(isIgnore);
        IgnoreIcon.SetActive(isIgnore);
        if (isIgnore)
        {
            FriendIcon.SetActive(false);
        }
    }


    void SetConnectedImage(int aUserID)
    {
        ConnectedIcon.gameObject.SetActive(true);

        // Online means the id is in the main lobby player list; any other user gets the
        // disconnected sprite.
        ConnectedIcon.sprite = (AsmodeeManager.Instance.ServerConnection.MainLobbyPlayerList.Exists((p) => p.DowPlayer.w_w_w_id == aUserID)) ? ConnectedSpriteIcon : DisconnectedSpriteIcon;
    }

///////////////////////////
/// 	  Listeners		///
/////////////////////////
    public override bool OnBackButtonClick()
    {
        // Back closes only this pop-up and returns true to mark the back press as handled.
        ScreenManager.Instance.HideScreen(this, false);

        return true;
    }

    public void OnAddRemoveFriendButtonTriggered()
    {
        // The choice uses the locally held list, so it toggles based on the last list received.
        if (AsmodeeManager.Instance.ServerConnection.FriendList.Exists((p) => p.DowPlayer.w_w_w_id == m_UserID))
        {
            AsmodeeManager.Instance.ServerConnection.RemoveFriend(m_UserID);
        }
        else
        {
            AsmodeeManager.Instance.ServerConnection.AddFriend(m_UserID);
        }

        // The list is requested again right after the change; the visuals update only when
        // FriendListReceivedEvent fires.
        AsmodeeManager.Instance.ServerConnection.GetFriendList();
        // The 'OnFriendListReceived' will set the appropriate component to display for a given user.
    }

    public void OnBlockUnblockButtonTriggered()
    {
        // Same toggle pattern as the friend button, using the ignore list.
        if (AsmodeeManager.Instance.ServerConnection.IgnoreList.Exists((p) => p.DowPlayer.w_w_w_id == m_UserID))
        {
            AsmodeeManager.Instance.ServerConnection.RemoveIgnore(m_UserID);
        }
        else
        {
            AsmodeeManager.Instance.ServerConnection.AddIgnore(m_UserID);
        }

        // The icons update through OnIgnoreListReceived once the new list arrives.
        AsmodeeManager.Instance.ServerConnection.GetIgnoreList();
        // The 'OnIgnoreListReceived' will set the appropriate component to display for a given user.
    }
}
