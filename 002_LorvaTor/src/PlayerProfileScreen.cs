/*
 * Shows the logged-in player's own profile on Start: name, karma, score, games played, leaderboard
 * rank and avatar. Stats come from the player's cached RankInfo, and defaults are used when it is
 * null. A language change redraws the same player so the localized "Unranked" text follows the new
 * language. The logout button leaves for the main menu.
 */
using LorvaTor;
using LorvaTor.EltaVio;
using LorvaTor.Localization;
using LorvaTor.ScreenModule;
using System;
using AsmodeeNet.RestApi;
using TMPro;
using UnityEngine;
using UnityEngine.Assertions;
using UnityEngine.UI;

public class PlayerProfileScreen : BaseScreen
{
    [Header("References")]
    public Image PlayerAvatar;
    public TextMeshProUGUI PlayerUsername;
    public TextMeshProUGUI Karma;
    public TextMeshProUGUI Ranking;
    public TextMeshProUGUI GamesPlayed;
    public TextMeshProUGUI LeaderboardRank;

    [Header("DefaultValues")]
    [Range(5, 100)]
    public static int DefaultKarma = 50;
    /// <summary>
    /// Default score; shown as the ranking when there is no rank data.
    /// </summary>
    public static int DefaultRanking = 1500;

    /// <summary>
    /// Kept so a language change can redraw the same player.
    /// </summary>
    Player m_Player;

    /// <summary>
    /// An avatar image with this name is treated as the default, and the Image's existing sprite is
    /// kept.
    /// </summary>
    public const string DEFAULT_AVATAR_NAME = "avatar-neutral.jpg";

    public void Start()
    {
        // Draws the profile before subscribing, so the first language change redraws a screen that
        // is already filled.
        SetPlayer(AsmodeeManager.Instance.ServerConnection.Player);

        LocalizationInterface.OnLanguageChanged += PlayerProfileLanguageUpdate;
    }

    protected override void OnDestroy()
    {
        LocalizationInterface.OnLanguageChanged -= PlayerProfileLanguageUpdate;
    }

    void PlayerProfileLanguageUpdate(string aLanguage)
    {
        if (m_Player != null)
        {
            SetPlayer(m_Player);
        }
    }

    /// <summary>
    /// The cast to OnitamaPlayer means aPlayer must be that type. DowPlayer must also be non-null,
    /// because both the name and the avatar read from it.
    /// </summary>
    public void SetPlayer(Player aPlayer)
    {
        m_Player = aPlayer;

        PlayerUsername.text = m_Player.DowPlayer.name;

        // RankInfo (from server) contains info about score, rank and number of games. DowPlayer contains info about the avatar.
        // RankInfo can be null if we are not connected to the server.
        FetchRank data = (aPlayer as OnitamaPlayer).RankInfo;

        // Non-positive or missing values fall back to defaults: karma 50 (shown as 3), score 1500
        // and rank 0.
        int userKarma = data == null || data.Karma <= 0 ? DefaultKarma : data.Karma;
        int userScore = data == null || data.Score <= 0 ? DefaultRanking : data.Score;
        int userRank = data == null || data.Rank <= 0 ? 0 : data.Rank;
        // Missing rank data counts as unranked; otherwise ranking needs at least the server's
        // threshold of games.
        bool isUserRanked = data != null && data.NbGames >= AsmodeeManager.NB_GAMES_FOR_RANKING;

        if(data == null)
        {
            // Without rank data, the default score 1500 is shown as the ranking while the
            // leaderboard rank shows "Unranked".
            Karma.text = Mathf.Min(5, DefaultKarma / 20 + 1).ToString();
            Ranking.text = DefaultRanking.ToString();
            GamesPlayed.text = "0";
            LeaderboardRank.text = LocalizationInterface.GetLocalizedText("Menus/Unranked");
        }
        else
        {
            Karma.text = Mathf.Min(5, userKarma / 20 + 1).ToString();
            // With data but too few games, both score and rank show "Unranked" even though the
            // score has a value.
            Ranking.text = isUserRanked ? userScore.ToString() : LocalizationInterface.GetLocalizedText("Menus/Unranked");
            GamesPlayed.text = data.NbGames.ToString();
            LeaderboardRank.text = isUserRanked ? userRank.ToString() : LocalizationInterface.GetLocalizedText("Menus/Unranked");
        }

        // Only a non-default avatar image replaces the sprite, using the Avatar sprite held by the
        // REST API object.
        if (m_Player.DowPlayer.avatar.image != DEFAULT_AVATAR_NAME)
        {
            PlayerAvatar.sprite = AsmodeeManager.Instance.RestApi.Avatar;
        }
    }

    public void OnLogoutButtonTriggered()
    {
        // Sets the manager's tag to an empty string before logging out of the server.
        OneSignalManager.Instance.SetTag(string.Empty);
        AsmodeeManager.Instance.Logout();
        //There is a bug sometimes where profile screen isn't hidden properly, this is a possible fix
        ScreenManager.Instance.ChangeScreen(EScreen.MainMenuScreen, this, EScreenTransition.MenuScreenTransition);
    }
}
