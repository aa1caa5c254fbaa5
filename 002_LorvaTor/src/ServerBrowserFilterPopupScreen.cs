/*
 * A popup that edits the online game filter, with a ranked toggle and a DLC skin panel. Initialize
 * stores the close callback, loads the filter from the configuration and shows the matching ranked
 * icon; it must run before the back button. On back, the filter is written back to the
 * configuration and saved, handed to the callback, and the popup is hidden.
 */
using System;
using LorvaTor;
using LorvaTor.ScreenModule;
using UnityEngine;

public class ServerBrowserFilterPopupScreen : BaseScreen
{
	public GameObject RankedCheck;
	public GameObject RankedCross;

	[Header("DLC")] public DLCDeckPanel DLCSkinPanel;
	
	private OnlineGameParameters m_FilterParameters;
	private Action<OnlineGameParameters> m_ClosePopupCallback;

	public void Initialize(Action<OnlineGameParameters> aOnClosePopupCallback)
	{
		m_ClosePopupCallback = aOnClosePopupCallback;
		
		m_FilterParameters = OnitamaApplicationManager.Instance.Configuration.OnlineFilter;


		if (m_FilterParameters.IsRankedGame)
		{
			// The check is shown when ranked is on and the cross when it is off, in both
			// Initialize and the toggle.
			RankedCheck.SetActive(true);
			RankedCross.SetActive(false);
		}
		else
		{
			RankedCheck.SetActive(false);
			RankedCross.SetActive(true);
		}
		
		DLCSkinPanel.Initialize(this);
	}
	
	public void OnRankedButtonTriggered()
	{
		// Each press flips the ranked flag and swaps which icon is shown.
		m_FilterParameters.IsRankedGame = !m_FilterParameters.IsRankedGame;
		
		if (m_FilterParameters.IsRankedGame)
		{
			RankedCheck.SetActive(true);
			RankedCross.SetActive(false);
		}
		else
		{
			RankedCheck.SetActive(false);
			RankedCross.SetActive(true);
		}
	}

	public override bool OnBackButtonClick()
    {
		OnitamaApplicationManager.Instance.Configuration.OnlineFilter = m_FilterParameters;
		OnitamaApplicationManager.Instance.SaveGameConfiguration(false);

		// The callback receives the filter as it stands after the user's edits.
		m_ClosePopupCallback.Invoke(m_FilterParameters);
		
		ScreenManager.Instance.HideScreen(this);
			
        return true;
    }
}
