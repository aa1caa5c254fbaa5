/*
 * Fills one server-browser row from a GameDetails: the name, the time limit, and the rank and
 * karma requirement text. It also decides whether the connected player may join, and an ineligible
 * row is dimmed to 0.75 alpha and stops taking input. Once a game has been set, the rank and karma
 * text is rebuilt on each language change. A click passes the stored GameDetails to the callback
 * given in SetupGameInfo. For rank score, the join check reads Player.DowPlayer while the text
 * reads Persistence.ConnectedPlayer.
 */
using System;
using com.zenmerix.async;
using LorvaTor;
using LorvaTor.EltaVio;
using LorvaTor.Localization;
using TMPro;
using UnityEngine;

public class ServerBrowserGameInfo : MonoBehaviour
{
    [SerializeField] TextMeshProUGUI GameNameTxt;
    [SerializeField] CanvasGroup CanvasGroup;

    [Header("Color")]
    [SerializeField] Color InvalidColor;
    [SerializeField] Color ValidColor;

    [Header("Time related")]
    [SerializeField] TextMeshProUGUI GameTimeTxt;

    [Header("Rank related")]
    [SerializeField] TextMeshProUGUI GameRankTxt;
    [SerializeField] CanvasGroup RankCanvasGroup;
    [SerializeField] string AnyRank_LocalizedTerm;
    [SerializeField] string MinRanked_LocalizedTerm;

    [Header("Karma related")]
    [SerializeField] TextMeshProUGUI GameKarmaTxt;
    [SerializeField] CanvasGroup KarmaCanvasGroup;
    [SerializeField] string AnyKarma_LocalizedTerm;
    [SerializeField] string MinKarma_LocalizedTerm;

    /// <summary>
    /// Null until SetupGameInfo runs; the language handler and GetMinKarma check for that.
    /// </summary>
    public GameDetails GameInfo { get; private set; }

    private Action<GameDetails> ClickGameInfoCallback;

    private RectTransform m_RT;
    private bool m_IsEligibleToPlay;

    private void Start()
    {
        m_RT = GetComponent<RectTransform>();
        LocalizationInterface.OnLanguageChanged += ServerBrowserGameInfoLanguageUpdate;
    }

    private void OnDestroy()
    {
        LocalizationInterface.OnLanguageChanged -= ServerBrowserGameInfoLanguageUpdate;
    }

    private void ServerBrowserGameInfoLanguageUpdate(string aLanguage)
    {
        if (GameInfo != null)
        {
            SetRankText(GameInfo);
            SetKarmaText(GameInfo);
        }
    }

    private void Update()
    {
        // Keeps the row's anchored z at 0 each frame whenever anything moves it in depth.
        if (m_RT.anchoredPosition3D.z != 0)
        {
            m_RT.anchoredPosition3D = new Vector3(m_RT.anchoredPosition3D.x, m_RT.anchoredPosition3D.y, 0);
        }
    }

    public void SetupGameInfo(GameDetails aGameDetails, Action<GameDetails> aCallback)
    {
        GameNameTxt.text = aGameDetails.configuration.name;
        // Assigned before the text setters run, because their helpers read GameInfo rather than
        // their argument.
        GameInfo = aGameDetails;

        GameTimeTxt.text = OnlineGameParameters.GetTimeString(aGameDetails.configuration.timeout);

        SetRankText(GameInfo);
        SetKarmaText(GameInfo);
        
        ClickGameInfoCallback = aCallback;

        // Check if player is OK to join
        m_IsEligibleToPlay = true;

        //  Rank only
        if (aGameDetails.configuration.rated && aGameDetails.configuration.min_rankscore >
            AsmodeeManager.Instance.ServerConnection.Player.DowPlayer.rank_score)
        {
            // A rated game whose minimum rank score exceeds the player's fails first; the karma
            // and unranked checks below run only when this one passes.
            m_IsEligibleToPlay = false;
        }
        else if (!IsValidKarma())
        {
            m_IsEligibleToPlay = false;
        }
        else if (!IsUserRanked() && !UnrankedUserAllowedToJoin())
        {
            // Combined with UnrankedUserAllowedToJoin, this rejects a player below
            // NB_GAMES_FOR_RANKING games only when the game is rated with a nonzero minimum rank
            // score.
            m_IsEligibleToPlay = false;
        }

        CanvasGroup.alpha = m_IsEligibleToPlay ? 1.0f : 0.75f;
        CanvasGroup.blocksRaycasts = CanvasGroup.interactable = m_IsEligibleToPlay;
    }

    void SetRankText(GameDetails aGameDetails)
    {
        if (aGameDetails.configuration.rated)
        {
            bool isEligibleToPlay = ((IsUserRanked() || UnrankedUserAllowedToJoin()) && 
                AsmodeeManager.Instance.ServerConnection.Persistence.ConnectedPlayer.rank_score >= aGameDetails.configuration.min_rankscore);
            // When eligible, the text is the localized minimum-rank term, a line break, and a
            // score such as 1200+ in ValidColor. Otherwise it is a single line in InvalidColor.
            GameRankTxt.SetText(
                (isEligibleToPlay ? "<color=white>" : "<"+ ColorExtension.ToRGBHex(InvalidColor) + ">") +
                ((aGameDetails.configuration.rated || aGameDetails.configuration.min_rankscore != 0) ? LocalizationInterface.GetLocalizedText(MinRanked_LocalizedTerm) + (isEligibleToPlay ? "\n<" + ColorExtension.ToRGBHex(ValidColor) + ">" : string.Empty) + ' ' + aGameDetails.configuration.min_rankscore + "+" + (isEligibleToPlay ? "</color>" : string.Empty) : LocalizationInterface.GetLocalizedText(AnyRank_LocalizedTerm)) +
                "</color>");
        }
        else
        {
            // Unrated games hide the rank block by alpha alone.
            RankCanvasGroup.alpha = 0.0f;
        }
    }

    void SetKarmaText(GameDetails aGameDetails)
    {
        if (aGameDetails.configuration.min_karma > 0)
        {
            // For a min_karma of 40 this shows the minimum-karma term, a line break and 3/5. It
            // uses ValidColor when the player's level reaches 3 and InvalidColor otherwise.
            GameKarmaTxt.text = (IsValidKarma() ? "<color=white>" : "<" + ColorExtension.ToRGBHex(InvalidColor) + ">") +
                                ((aGameDetails.configuration.min_karma > 0)
                                    ? LocalizationInterface.GetLocalizedText(MinKarma_LocalizedTerm) +
                                      (IsValidKarma() ? "\n<" + ColorExtension.ToRGBHex(ValidColor) + ">" : "\n") + GetMinKarma() + (IsValidKarma() ? "</color>" : string.Empty) + "/" + 5
                                    : LocalizationInterface.GetLocalizedText(AnyKarma_LocalizedTerm)) + "</color>";

            Debug.Log(GameKarmaTxt.text);
        }
        else
        {
            KarmaCanvasGroup.alpha = 0.0f;
        }
    }

    bool IsUserRanked()
    {
        return AsmodeeManager.Instance.ServerConnection.Player.DowPlayer.nb_games >= AsmodeeManager.NB_GAMES_FOR_RANKING;
    }

    bool UnrankedUserAllowedToJoin()
    {
        return !IsUserRanked() && (!GameInfo.configuration.rated || GameInfo.configuration.min_rankscore == 0);
    }

    bool IsValidKarma()
    {
        return GetPlayerKarma() >= GetMinKarma();
    }

    int GetPlayerKarma()
    {
        // Maps karma to a level from 1 to 5: 0 gives 1, 40 gives 3, and 80 or more gives 5.
        return Mathf.Min(5, Mathf.CeilToInt(AsmodeeManager.Instance.ServerConnection.Persistence.ConnectedPlayer.karma / 20) + 1);
    }

    int GetMinKarma()
    {
        if (GameInfo != null)
        {
            return Mathf.Min(5, Mathf.CeilToInt(GameInfo.configuration.min_karma / 20) + 1);
        }
        // Without a game the minimum is 0, which any level meets.
        return 0;
    }

    public void OnSelectGameTriggered()
    {
        // SetupGameInfo must have run first, or the callback is null.
        ClickGameInfoCallback(GameInfo);
    }
}
