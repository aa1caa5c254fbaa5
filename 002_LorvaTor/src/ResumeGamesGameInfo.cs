/*
 * A list entry that shows one resumable game, filled by one of three Initialize overloads: a
 * server status report, online game details, or a local save. The online overloads show the game
 * name, time control, and the rank and karma requirements, and the status-report overload also
 * shows the player's remaining clock. Update counts that clock down about once a second, measured
 * from initialization. A language change rewrites the rank and karma texts for online entries.
 * Selecting the entry, after a confirmation if a tutorial is running, quits any current game
 * first, then starts the local game, opens a lobby, or joins the server game and reloads gameplay.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using LorvaTor;
using LorvaTor.ScreenModule;
using LorvaTor.EltaVio;
using LorvaTor.Localization;
using LorvaTor.TutorialModule;
using com.zenmerix;
using com.zenmerix.async;

public class ResumeGamesGameInfo : MonoBehaviour
{

	#region Properties
	[Header("Color")]
	[SerializeField]
	private Color ValidColor;
	[SerializeField]
	private Color TimeOpponentTurnColor;
	[SerializeField]
	private Color TimePlayerTurnColor;
	[SerializeField]
	private Color DefaultOpponentColor;
	#endregion
	
	#region Fields

	[Header("Header")]
	public TextMeshProUGUI GameName;
	
	public TextMeshProUGUI PlayerClockTime;
	
	[Header("Notification")]
	
	public GameObject NotificationIcon;
	
	[Header("Time related")]
	public TextMeshProUGUI GameTimeTxt;

	[Header("Reanked related")]
	public TextMeshProUGUI GameRankTxt;
	[SerializeField] private string AnyRank_LocalizedTerm;
	[SerializeField] private string MinRanked_LocalizedTerm;
	public CanvasGroup RankCanvasGroup;

	[Header("Karma related")]
	public TextMeshProUGUI GameKarmaTxt;
	[SerializeField] private string AnyKarma_LocalizedTerm;
	[SerializeField] private string MinKarma_LocalizedTerm;
	public CanvasGroup KarmaCanvasGroup;

	public com.zenmerix.async.StatusReport StatusReport { get; private set; }

	public GameObject OnlineGameInfoPanel;
	
	public GameObject LocalGameInfoPanel;

	public GameObject AIIcon;

	public GameObject PassAndPlayIcon;

	public Image AIImage;

	public TextMeshProUGUI AITypeText;

	public Sprite DefaultOpponentSprite;

	public Image LocalGameColorImage;

	/// <summary>
	/// Set by the game-details overload; when non-null, selecting the entry opens a lobby for it.
	/// </summary>
	public IGameDetails m_GameDetails;

	// The entry's game configuration, from its status report or else from its game details.
	private com.zenmerix.async.GameConfiguration Configuration { get { return StatusReport != null ? StatusReport.configuration : m_GameDetails.configuration; } }

	private RectTransform m_RT;

	/// <summary>
	/// Set by each Initialize; it decides whether language changes refresh texts and what selection
	/// does.
	/// </summary>
	private bool m_IsLocalGame;

	private float m_TimeLastUpdated;

	private float m_InitializedTime;

	private int m_UserLocalId;

	#endregion

	#region MonoBehaviour methods

	void Start()
	{
		m_RT = GetComponent<RectTransform>();
		// Paired with the removal in OnDestroy, so a destroyed entry stops receiving language
		// changes.
		LocalizationInterface.OnLanguageChanged += ResumeGamesGameInfoLanguageUpdate;
	}

	void OnDestroy()
	{
		LocalizationInterface.OnLanguageChanged -= ResumeGamesGameInfoLanguageUpdate;
	}

	void Update()
	{
		// Keeps the entry flat by resetting any z offset of its anchored position to zero while
		// keeping x and y.
		if(m_RT.anchoredPosition3D.z != 0f)
		{
			m_RT.anchoredPosition3D = new Vector3(m_RT.anchoredPosition3D.x, m_RT.anchoredPosition3D.y, 0f);
		}

		// The clock refreshes only on the user's turn (notification shown), while the time text is
		// visible, and at most about once a second.
		if(NotificationIcon.activeSelf && GameTimeTxt.gameObject.activeSelf && Time.time - m_TimeLastUpdated > 1f)
		{
			if(StatusReport != null)
			{
				// Takes the server's remaining time for this player, subtracts the milliseconds
				// elapsed since Initialize, and clamps at zero; for example, 90000 ms remaining
				// after 30 s gives 60000 ms, shown as one minute.
				TimeSpan _TimeSpan = TimeSpan.FromMilliseconds(Mathf.Max(0f, StatusReport.clock.First(c => c.player_id == m_UserLocalId).clock.remaining - (Time.time - m_InitializedTime) * 1000f));
				// Hours and minutes appear only when nonzero, and seconds only under an hour, so
				// 1:05:03 shows hours and minutes only. Zero time gives an empty string, and days
				// are dropped because Hours is the hour component.
				PlayerClockTime.text = (_TimeSpan.Hours > 0 ? _TimeSpan.Hours + LocalizationInterface.GetLocalizedText("Menus/HoursAbbreviation") : string.Empty)
										+ (_TimeSpan.Minutes > 0 ? _TimeSpan.Minutes + LocalizationInterface.GetLocalizedText("Menus/MinutesAbbreviation") : string.Empty)
										+ (_TimeSpan.Hours == 0 && _TimeSpan.Seconds > 0 ? _TimeSpan.Seconds + LocalizationInterface.GetLocalizedText("Menus/SecondsAbbreviation") : string.Empty);

				GameTimeTxt.text = OnlineGameParameters.GetTimeString(StatusReport != null ? StatusReport.configuration.timeout : m_GameDetails.configuration.timeout);

				m_TimeLastUpdated = Time.time;
			}
		}
	}
	#endregion

	#region Class methods

	/// <summary>
	/// Only the online text depends on the language.
	/// </summary>
	void ResumeGamesGameInfoLanguageUpdate(string aLanguage)
	{
		if(!m_IsLocalGame)
		{
			SetRankText();

			SetKarmaText();
		}
	}

	public void Initialize(com.zenmerix.async.StatusReport aStatusReport)
	{
		m_IsLocalGame = false;

		// Finds the user's in-game player id by matching w_w_w_id with the connected player's;
		// First throws if no player matches.
		m_UserLocalId = aStatusReport.players.First(p => p.w_w_w_id == AsmodeeManager.Instance.ServerConnection.Persistence.ConnectedPlayer.w_w_w_id).id;

		StatusReport = aStatusReport;

		OnlineGameInfoPanel.SetActive(true);

		LocalGameInfoPanel.SetActive(false);

		// The notification marks the user's turn, gates the countdown in Update, and picks the
		// clock's colour and italic style below.
		NotificationIcon.SetActive(aStatusReport.active_player == m_UserLocalId);

		// m_InitializedTime anchors the countdown and m_TimeLastUpdated throttles it.
		m_TimeLastUpdated = m_InitializedTime = Time.time;

		GameName.text = aStatusReport.configuration.name;

		// This uses the same hours/minutes/seconds layout as Update, but with fixed h, m and s
		// suffixes until Update's first refresh writes localized abbreviations.
		TimeSpan _TimeSpan = TimeSpan.FromMilliseconds(aStatusReport.clock.First(c => c.player_id == m_UserLocalId).clock.remaining);
		PlayerClockTime.text = (_TimeSpan.Hours > 0 ? _TimeSpan.Hours + "h" : string.Empty)
								+ (_TimeSpan.Minutes > 0 ? _TimeSpan.Minutes + "m" : string.Empty)
								+ (_TimeSpan.Hours == 0 && _TimeSpan.Seconds > 0 ? _TimeSpan.Seconds + "s" : string.Empty);
		PlayerClockTime.color = NotificationIcon.activeSelf ? TimePlayerTurnColor : TimeOpponentTurnColor;
		PlayerClockTime.fontStyle = NotificationIcon.activeSelf ? FontStyles.Italic : FontStyles.Normal;
		PlayerClockTime.gameObject.SetActive(true);

		GameTimeTxt.text = OnlineGameParameters.GetTimeString(aStatusReport.configuration.timeout);

		SetRankText();

		SetKarmaText();
	}

	/// <summary>
	/// Leaves StatusReport untouched; the rank and karma setters read the game details' configuration.
	/// Selecting the entry afterwards opens the lobby instead of joining.
	/// </summary>
	public void Initialize(IGameDetails aGameDetails)
	{
		m_IsLocalGame = false;

		m_GameDetails = aGameDetails;

		m_UserLocalId = m_GameDetails.players.First(p => p.w_w_w_id == AsmodeeManager.Instance.ServerConnection.Persistence.ConnectedPlayer.w_w_w_id).id;

		OnlineGameInfoPanel.SetActive(true);

		LocalGameInfoPanel.SetActive(false);


		GameName.text = m_GameDetails.configuration.name;
		// Game details carry no clock here, so the clock is hidden; with the notification also
		// off, Update never counts down for this entry.
		PlayerClockTime.gameObject.SetActive(false);
		GameTimeTxt.text = OnlineGameParameters.GetTimeString(m_GameDetails.configuration.timeout);

		SetRankText();

		SetKarmaText();

		NotificationIcon.SetActive(false);
	}

	void SetRankText()
	{
		if(Configuration.rated)
		{
			// A rated match with no minimum rank shows the any-rank text; else the minimum it asks.
			GameRankTxt.SetText(Configuration.min_rankscore != 0 ? LocalizationInterface.GetLocalizedText(MinRanked_LocalizedTerm) + "\n<" + ValidColor.ToRGBHex() +">" + Configuration.min_rankscore + "+</color>" : LocalizationInterface.GetLocalizedText(AnyRank_LocalizedTerm));
		}
		else
		{
			// An unrated game hides the rank block by setting its canvas group alpha to zero.
			RankCanvasGroup.alpha = 0f;
		}
	}

	void SetKarmaText()
	{
		if(Configuration.min_karma > 0)
		{
			// Karma converts to a card of 20 points each, capped at 5: karma 0–19 is card 1, 45 is
			// card 3, and 80 or more is card 5.
			int _Card = Mathf.Min(5, AsmodeeManager.Instance.ServerConnection.Persistence.ConnectedPlayer.karma / 20 + 1);
			// The game's minimum uses the same scale, so min_karma 30 requires card 2.
			int _MinRequiredCard = Mathf.Min(5, Configuration.min_karma / 20 + 1);
			// Shows the player's card in ValidColor against the required card, for example 3/2.
			GameKarmaTxt.SetText(Configuration.min_karma > 0 ? LocalizationInterface.GetLocalizedText(MinKarma_LocalizedTerm) + "\n<" + ValidColor.ToRGBHex() +">" + _Card + "</color>/" + _MinRequiredCard
			                                                     : LocalizationInterface.GetLocalizedText(AnyKarma_LocalizedTerm));
		}
		else
		{
			// A game with no positive karma minimum hides the karma block.
			KarmaCanvasGroup.alpha = 0f;
		}
	}

	/// <summary>
	/// A local save shows no clock, rank or karma. The local panel is filled from the AI settings
	/// for an AI game, or else with the default pass-and-play opponent look.
	/// </summary>
	public void Initialize(LocalSaveGame aSaveGame)
	{
		m_IsLocalGame = true;
		
		OnlineGameInfoPanel.SetActive(false);

		LocalGameInfoPanel.SetActive(true);

		PlayerClockTime.gameObject.SetActive(false);

		if(aSaveGame.IsAIGame)
		{
			AIIcon.SetActive(true);

			PassAndPlayIcon.SetActive(false);
			
			// The save's AI type selects the display name, icon and colour from the application's
			// AI map.
			var _AISettings = OnitamaApplicationManager.Instance.AIMap.GetAISettings(aSaveGame.AIType);

			AITypeText.text = _AISettings.AILocalizedName;
			
			AIImage.sprite = _AISettings.AIIcon;

			LocalGameColorImage.color = _AISettings.AIColor;

			GameName.text = LocalizationInterface.GetLocalizedText("Menus/LocalGame");
		}
		else
		{
			AIIcon.SetActive(false);

			PassAndPlayIcon.SetActive(true);

			AITypeText.text = string.Empty;

			LocalGameColorImage.color = DefaultOpponentColor;

			AIImage.sprite = DefaultOpponentSprite;

			GameName.text = LocalizationInterface.GetLocalizedText("Menus/Pass_N_Play_Name");
		}
	}

	public void CreateLocalGame()
	{
		// Starts from the LocalSave in the application configuration, not from a save held by this
		// entry.
		GameManager.Instance.StartLocalGame(OnitamaApplicationManager.Instance.Configuration.LocalSave);
	}

	void OnGameStarted(GameConfigurationData aGameConfiguration)
	{
		// Unsubscribes first, so one join triggers this handler once.
		AsmodeeManager.Instance.ServerConnection.GameStartEvent -= OnGameStarted;

		((OnitamaGameInfo)AsmodeeManager.Instance.ServerConnection.GameInfo).LaunchMethod = ELaunchMethod.resume;

		// After marking the launch as a resume, the gameplay scene is unloaded, and it is loaded
		// again in Single mode from the unload's callback.
		SceneManager.Instance.UnloadScene(EScene.OnitamaGameplay, () => {SceneManager.Instance.LoadScene(EScene.OnitamaGameplay, UnityEngine.SceneManagement.LoadSceneMode.Single);});
	}

	void TriggerSelectGame()
	{
		// With a game running, that game is quit to the loading screen first, and the entry acts
		// from the quit callback.
		if(GameManager.Instance.CurrentGame)
		{
			GameManager.Instance.CurrentGame.QuitGame(EScreen.LoadingScreen, true, () =>
			                                          {
				if(m_IsLocalGame)
				{
					CreateLocalGame();
				}
				else if(m_GameDetails != null)
				{
					// The game is quit by now: the entry opens its lobby as from the menu.
					TriggerSelectGame();
				}
				else
				{
					// Subscribes before joining, so the game start event can reach OnGameStarted.
					AsmodeeManager.Instance.ServerConnection.GameStartEvent += OnGameStarted;
					AsmodeeManager.Instance.ServerConnection.JoinGame(StatusReport.game_id, string.Empty);
				}
			});
		}
		else 
		{
			// Outside a game, an online entry first leaves any server game the connection is still
			// in.
			if(!m_IsLocalGame && AsmodeeManager.Instance.ServerConnection.IsInGame())
			{
				AsmodeeManager.Instance.ServerConnection.LeaveGame(false, true);
			}

			if(m_GameDetails != null)
			{
				// Opens the lobby with parameters built from the game details, passing
				// ResumeGamesScreen to it, then hides the resume list.
				var _LobbyScreen = ScreenManager.Instance.ShowScreen(EScreen.LobbyScreen) as LobbyScreen;

				var _OnlineGameParameters = new OnlineGameParameters(m_GameDetails);
				_LobbyScreen.Initialize(_OnlineGameParameters, EScreen.ResumeGamesScreen, false, null);

				ScreenManager.Instance.HideScreen(EScreen.ResumeGamesScreen, true, null);
			}
			else if(m_IsLocalGame) 
			{
				CreateLocalGame();
			}
			else
			{
				// A status-report entry replaces all screens with the loading screen, then joins
				// the game by its id and waits for the start event.
				ScreenManager.Instance.HideAllScreens();

				ScreenManager.Instance.ShowScreen(EScreen.LoadingScreen);

				AsmodeeManager.Instance.ServerConnection.GameStartEvent += OnGameStarted;
				AsmodeeManager.Instance.ServerConnection.JoinGame(StatusReport.game_id, string.Empty);
			}
		}
	}

	public void OnSelectGameTriggered()
	{
        // During a tutorial, a yes/no popup asks before quitting it, and only the yes button goes
        // on to the selection.
        if (TutorialManager.Instance.CurrentTutorial.TutorialIsOngoing)
        {
            GenericPopupInfo info = new GenericPopupInfo();
            info.YesButtonCallback += () => { TriggerSelectGame(); };
            GenericPopup.Show(EGenericPopupPreset.YesNo, LocalizationInterface.GetLocalizedText("Menus/CancelGame"), LocalizationInterface.GetLocalizedText("Menus/QuitTutorialMessage"), info);
        }
        else
        {
            TriggerSelectGame();
        }
    }

    #endregion

}
