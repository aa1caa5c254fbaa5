/*
 * Shows the rank leaderboard by requesting all entries once, then building row objects in batches
 * of 50 as the user scrolls near the bottom. A coroutine creates each batch one row per frame with
 * the rows hidden, then reveals the whole batch together. m_LeaderboardInstantiationCoroutine
 * allows only one batch at a time, and m_CurrentlyShowed records how far the list has been built.
 * Losing connectivity leaves the screen and shows an error popup.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using AsmodeeNet.RestApi;
using DG.Tweening;
using LorvaTor;
using LorvaTor.EltaVio;
using LorvaTor.Audio;
using LorvaTor.Localization;
using LorvaTor.ScreenModule;
using UnityEngine;
using UnityEngine.UI;

public class LeaderboardScreen : BaseScreen
{
    public GameObject LeaderboardPlayerInfoPrefab;
    public Transform LeaderboardPlayerInfoContainer;

	public GameObject LoadingIcon;
    public GameObject LoadingLeaderboardInfo;
	public GameObject EmptyLeaderboardMessage;
    public ScrollRect ScrollView;

    private List<FetchGameRank> m_LeaderboardUserData;

    /// <summary>
    /// m_CurrentlyShowed counts built rows, and m_MaxShowed is the end index of the batch being
    /// built.
    /// </summary>
    private int m_CurrentlyShowed;
    private int m_MaxShowed;
    private const int ITERATION_SHOWED = 50;

    private Coroutine m_LeaderboardInstantiationCoroutine;
    private Tween m_ActiveTween;

    private void Start()
    {
		MonoSingleton<NetworkChecker>.Instance.OnPingValueChanged += OnConnectivityChangedHandler;

		// Rows from earlier visits are destroyed, keeping only the loading row and the empty-list
		// message that share this container.
		foreach (Transform child in LeaderboardPlayerInfoContainer.transform)
        {
            if (child == LoadingLeaderboardInfo.transform || child == EmptyLeaderboardMessage.transform)
            {
                continue;
            }
            Destroy(child.gameObject);
        }

		LoadingIcon.SetActive(true);
		LoadingLeaderboardInfo.SetActive(false);
		MonoSingleton<AsmodeeManager>.Instance.RestApi.GetRankLeaderboardInfo(OnLeaderboardDataReceived);
	}

	public void OnDestroy()
	{
		base.OnDestroy();
		MonoSingleton<NetworkChecker>.Instance.OnPingValueChanged -= OnConnectivityChangedHandler;
	}

	public void OnConnectivityChangedHandler(bool aConnected)
	{
		if (!aConnected)
		{
			ShowConnectionLostPopup();
		}
	}

	private void ShowConnectionLostPopup()
	{
		OnBackButtonClick();
		GenericPopup.Show(EGenericPopupPreset.OkOnly, LocalizationInterface.GetLocalizedText("ErrorMsg/LostConnection"), LocalizationInterface.GetLocalizedText("ErrorMsg/ConnectionRequired"), new GenericPopupInfo());
	}

	private void OnLeaderboardDataReceived(List<FetchGameRank> aLeaderboardUserData)
    {
        this.m_LeaderboardUserData = aLeaderboardUserData;

        int entryCount = aLeaderboardUserData.Count;

		EmptyLeaderboardMessage.SetActive(entryCount <= 0);
		// An empty list builds no batch, whose end would hide the loading icon.
		LoadingIcon.SetActive(entryCount > 0);

		InstantiateNextIteration();
    }

    private void InstantiateNextIteration()
    {
        // Returns when a batch is already building, the data has not arrived, or every entry
        // already has a row.
        if (m_LeaderboardInstantiationCoroutine != null || m_LeaderboardUserData == null || m_CurrentlyShowed >= m_LeaderboardUserData.Count)
        {
            return;
        }

        m_LeaderboardInstantiationCoroutine = StartCoroutine(InstantiateNextIteration_Coroutine());
    }

    private IEnumerator InstantiateNextIteration_Coroutine()
    {
        WaitForEndOfFrame waitEndOfFrame = new WaitForEndOfFrame();

        // After the first batch, the loading row moves to the end, one frame lets layout place it,
        // and the view scrolls to the bottom over 0.5 seconds to reveal it.
        if (m_CurrentlyShowed != 0)
        {
            LoadingLeaderboardInfo.SetActive(true);
            LoadingLeaderboardInfo.transform.SetAsLastSibling();
            yield return waitEndOfFrame;
            m_ActiveTween = DOTween.Sequence().Append(DOTween.To(a => ScrollView.verticalNormalizedPosition = a, ScrollView.verticalNormalizedPosition, 0.0f, 0.5f));
            yield return new WaitForSeconds(0.5f);
            m_ActiveTween = null;
        }

        // With 120 entries the batches cover indices 0–49, 50–99 and 100–119, the last one clamped
        // to the count.
        this.m_MaxShowed += ITERATION_SHOWED;
        if (m_MaxShowed > m_LeaderboardUserData.Count)
        {
            m_MaxShowed = m_LeaderboardUserData.Count;
        }

        List<GameObject> createdGameObjects = new List<GameObject>();
        for (int i = m_CurrentlyShowed; i < m_MaxShowed; i++)
        {
            LeaderboardPlayerInfo playerInfo = Instantiate<GameObject>(this.LeaderboardPlayerInfoPrefab).GetComponent<LeaderboardPlayerInfo>();
            // Parenting keeps world position, so z and scale are reset to lay the row flat in the
            // container.
            playerInfo.transform.SetParent(this.LeaderboardPlayerInfoContainer, true);
            RectTransform rt = playerInfo.GetComponent<RectTransform>();
            rt.anchoredPosition3D = new Vector3(rt.anchoredPosition3D.x, rt.anchoredPosition3D.y, 0.0f);
            rt.localScale = Vector3.one;
            playerInfo.Initialize(m_LeaderboardUserData[i]);
            // Creating one row per frame spreads the instantiation cost, and the rows stay hidden
            // so the batch appears at once.
            playerInfo.gameObject.SetActive(false);
            createdGameObjects.Add(playerInfo.gameObject);

            yield return waitEndOfFrame;
        }

        m_CurrentlyShowed = m_MaxShowed;

        foreach (GameObject go in createdGameObjects)
        {
            go.SetActive(true);
        }

        LoadingLeaderboardInfo.SetActive(false);
		LoadingIcon.SetActive(false);
		// Clearing the handle lets the next scroll request start another batch.
		m_LeaderboardInstantiationCoroutine = null;
    }
    
    public void OnBackButtonTriggered()
    {
        MonoSingleton<ScreenManager>.Instance.ShowScreen(EScreen.MainMenuScreen);
        MonoSingleton<ScreenManager>.Instance.HideScreen(this);
    }

    public void OnScrollValueChanged(Vector2 aScrollValue)
    {
        // A normalized y below 0.1 means the view is near the bottom of the list.
        if (aScrollValue.y < 0.1f)
        {
            InstantiateNextIteration();
        }

        if (m_ActiveTween != null)
        {
            DOTween.Kill(m_ActiveTween);
        }
    }
}
