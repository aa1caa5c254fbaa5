using UnityEngine;

/// <summary>
/// DLC filter panel of the server-browser filter popup; it edits the saved online filter that the
/// popup hands back when closed.
/// </summary>
public class DLCDeckPanel : MonoBehaviour
{
	public GameObject ExpansionCheckMark;
	public GameObject WwwCheckMark;

	private OnlineGameParameters m_FilterParameters;

	public void Initialize(ServerBrowserFilterPopupScreen aScreen)
	{
		m_FilterParameters = OnitamaApplicationManager.Instance.Configuration.OnlineFilter;
		UpdateCheckMarks();
	}

	public void OnExpansionDLCTriggered()
	{
		ToggleDLC(EDLCs.ExpansionDLC);
	}

	public void OnWwwDLCTriggered()
	{
		ToggleDLC(EDLCs.WWWDLC);
	}

	private void ToggleDLC(EDLCs aDLC)
	{
		if (!m_FilterParameters.DLCsSelected.Remove((int)aDLC))
			m_FilterParameters.DLCsSelected.Add((int)aDLC);

		UpdateCheckMarks();
	}

	private void UpdateCheckMarks()
	{
		ExpansionCheckMark.SetActive(m_FilterParameters.DLCsSelected.Contains((int)EDLCs.ExpansionDLC));
		WwwCheckMark.SetActive(m_FilterParameters.DLCsSelected.Contains((int)EDLCs.WWWDLC));
	}
}
