/*
 * Lists the games a player can resume: one entry per online game in the server connection's
 * started and joinable list, plus one entry for the local save. Start builds the list once and
 * subscribes to StartedGameListReceivedEvent, so each received list restarts the build coroutine;
 * OnDestroy removes that subscription. The coroutine reconciles the displayed online entries with
 * the new list, adds the local entry once, then moves the section headers above the entries. The
 * back button either returns to the previous screen or reopens the options screen, which then runs
 * the stored close callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using com.zenmerix.async;
using I2.Loc;
using LorvaTor;
using LorvaTor.EltaVio;
using LorvaTor.ScreenModule;
using LorvaTor.TutorialModule;
using UnityEngine;

public class ResumeGamesScreen : BaseScreen
{
	[Header("Titles")]
	public GameObject LocalGameTitle;
	public GameObject EmptyLocalMessage;
	
	public GameObject OnlineGamesTitle;
	public GameObject EmptyOnlineMessage;

	[Header("Resume game elements")] 
	public Transform GameInfoContainer;
	public GameObject GameInfoPrefab;

	/// <summary>
	/// We need to use a callback to close this screen because this screen is not on the ScreenManager stack when it is opened from the resume button in the options screen
	/// </summary>
	private Action m_CloseScreenCallback;

	private Coroutine m_CreateGamesCoroutine;

	private ResumeGamesGameInfo m_WaitingForGameGameInfo;
	/// <summary>
	/// Created at most once for the screen's lifetime and never removed here; null means no local
	/// entry is shown, which also drives EmptyLocalMessage.
	/// </summary>
	private ResumeGamesGameInfo m_LocalGameInfo;
	/// <summary>
	/// One entry per online game id currently displayed, kept in step with each received list.
	/// </summary>
	private List<ResumeGamesGameInfo> m_OnlineGameInfos = new List<ResumeGamesGameInfo>();

	#region "MonoBehaviour"

	private void Start()
	{
		UpdateGameList();
		// Subscribed after the first build, so every later list triggers a rebuild.
		AsmodeeManager.Instance.ServerConnection.StartedGameListReceivedEvent += UpdateGameList;
	}
	#endregion

	public override void InitInfo(object aInitInfo = null)
	{
		// Only an Action is kept; any other init object leaves the callback unchanged.
		if (aInitInfo != null && aInitInfo is Action)
			m_CloseScreenCallback = aInitInfo as Action;
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		
		// Skips unsubscribing when the manager singleton is no longer instantiated.
		if (MonoSingleton<AsmodeeManager>.IsInstantiated)
		{
			AsmodeeManager.Instance.ServerConnection.StartedGameListReceivedEvent -= UpdateGameList;
		}
	}

	private void UpdateGameList()
	{
		// Only one build pass runs at a time, and a newer list replaces any pass still spawning
		// entries.
		if (m_CreateGamesCoroutine != null)
		{
			StopCoroutine(m_CreateGamesCoroutine);
			m_CreateGamesCoroutine = null;
		}

		m_CreateGamesCoroutine = StartCoroutine(CreateContinueGameInfos_Coroutine(AsmodeeManager.Instance.ServerConnection.StartedAndJoinableGameList));
	}

    private IEnumerator CreateContinueGameInfos_Coroutine(List<StatusReport> aStatusReports)
    {
	    // One wait object is reused for every yield, spreading entry creation across frames.
	    WaitForSeconds wait = new WaitForSeconds(0.01f);

	    // A copy is filtered, so removals never change the server connection's list.
	    List<StatusReport> validOnlineGames = new List<StatusReport>(aStatusReports);
	    
	    //We don't want to show the game we're playing currently in the resume game menu
	    for (int i = validOnlineGames.Count - 1; i >= 0; i--)
	    {
			if (GameManager.Instance.CurrentGame != null && GameManager.Instance.CurrentGame.GameInfo.IsOnline && GameManager.Instance.CurrentGame.GameInfo.GameID == validOnlineGames[i].game_id)
			{
				validOnlineGames.RemoveAt(i);
			}
	    }
	    
	    //First, we destroy old elements. The aStatusReports list doesn't contain them anymore
	    for (int i = m_OnlineGameInfos.Count - 1; i >= 0; i--)
	    {
		    // For example, if ids A and B are shown and the new list holds B and C, A is destroyed
		    // here, B is kept and C is created below.
		    if (!validOnlineGames.Exists(s =>  s.game_id == m_OnlineGameInfos[i].StatusReport.game_id))
		    {
			    Destroy(m_OnlineGameInfos[i].gameObject);
			    m_OnlineGameInfos.RemoveAt(i);
		    }
	    }

	    foreach (StatusReport statusReport in validOnlineGames)
	    {
		    //We see whether we need to create new game infos or keep old ones
		    if (GameManager.Instance.CurrentGame != null && GameManager.Instance.CurrentGame.GameInfo.IsOnline && GameManager.Instance.CurrentGame.GameInfo.GameID == statusReport.game_id)
		    {
			    continue;
		    }
		    
		    // Entries that already exist are kept, so their position and state survive a refresh.
		    if (m_OnlineGameInfos.Exists(g => g.StatusReport.game_id == statusReport.game_id))
		    {
			    continue;
		    }
		    
		    ResumeGamesGameInfo newGameInfo = Instantiate(GameInfoPrefab).GetComponent<ResumeGamesGameInfo>();
		    newGameInfo.transform.SetParent(GameInfoContainer.transform, true);
		    newGameInfo.transform.SetAsFirstSibling();
		    newGameInfo.transform.localScale = Vector3.one;
		    RectTransform rt = newGameInfo.GetComponent<RectTransform>();
		    // The depth is reset to zero because the entry was parented with its world position
		    // kept.
		    rt.anchoredPosition3D = new Vector3(rt.anchoredPosition3D.x, rt.anchoredPosition3D.y, 0);

		    newGameInfo.Initialize(statusReport);

		    // Runs after each entry so the headers stay above the entries as they appear one by
		    // one.
		    UpdateUISorting();

		    m_OnlineGameInfos.Add(newGameInfo);

		    yield return wait;
	    }

	    if (m_OnlineGameInfos.Count <= 0)
	    {
		    EmptyOnlineMessage.SetActive(true);
		    // The empty text depends on login state: a hint to log in, or a plain empty-list
		    // message.
		    EmptyOnlineMessage.GetComponent<Localize>().SetTerm(AsmodeeManager.Instance.IsLoggedIn() ? "Menus/EmptyListMyGames" : "Menus/LogInForOnlineGames");
	    }
	    else
	    {
		    EmptyOnlineMessage.SetActive(false);
	    }

	    if (m_LocalGameInfo == null && OnitamaApplicationManager.Instance.Configuration.LocalSave != null)
	    {
		    // The local entry is hidden only while a non-tutorial local game is being played, so
		    // that game is not offered for resuming.
		    if (TutorialManager.Instance.IsTutorialActive() || GameManager.Instance.CurrentGame == null || GameManager.Instance.CurrentGame.GameInfo.IsOnline)
		    {
				m_LocalGameInfo = Instantiate(GameInfoPrefab).GetComponent<ResumeGamesGameInfo>();
				m_LocalGameInfo.transform.SetParent(GameInfoContainer.transform, true);
				m_LocalGameInfo.transform.localScale = Vector3.one;
				m_LocalGameInfo.transform.SetAsFirstSibling();
				RectTransform rt = m_LocalGameInfo.GetComponent<RectTransform>();
				rt.anchoredPosition3D = new Vector3(rt.anchoredPosition3D.x, rt.anchoredPosition3D.y, 0);
				m_LocalGameInfo.Initialize(OnitamaApplicationManager.Instance.Configuration.LocalSave);
				yield return wait;
		    }
	    }
	    
	    UpdateUISorting();
	    
	    EmptyLocalMessage.SetActive(m_LocalGameInfo == null);

	    // Marks that no pass is running.
	    m_CreateGamesCoroutine = null;
    }

	/// <summary>
	/// Each call to SetAsFirstSibling pushes a child to the top, so the final order is
	/// LocalGameTitle, EmptyLocalMessage, the local entry, OnlineGamesTitle, then the online
	/// entries, newest first.
	/// </summary>
	private void UpdateUISorting()
	{
		OnlineGamesTitle.transform.SetAsFirstSibling();

		if (m_LocalGameInfo)
		{
			m_LocalGameInfo.transform.SetAsFirstSibling();
		}
		
		EmptyLocalMessage.transform.SetAsFirstSibling();
		LocalGameTitle.transform.SetAsFirstSibling();
	}

	/// <summary>
	/// With no current game, this returns to the previous screen. During a game, it reopens the
	/// options screen, whose callback runs the close callback and then hides this screen. It
	/// returns true in both cases.
	/// </summary>
	public override bool OnBackButtonClick()
    {
    	if (GameManager.Instance.CurrentGame == null)
    	{
			ScreenManager.Instance.ShowLastScreen();
			ScreenManager.Instance.HideScreen(this);
    	}
    	else
    	{
			((SettingsChatScreen)ScreenManager.Instance.GetScreen(EScreen.SettingsChatScreen)).Options
				.OpenOptionScreen(() => 
				{
					if (m_CloseScreenCallback != null)
					{
						m_CloseScreenCallback.Invoke();
					}
					
					ScreenManager.Instance.HideScreen(this);
				});
    	}
			
        return true;
    }
}
