using LorvaTor.EltaVio;
using TMPro;
using UnityEngine;

/// <summary>
/// One player block of the result screen: name, winner mark and the add-friend button.
/// </summary>
public class ResultScreenPlayerSlot : MonoBehaviour
{
	public TextMeshProUGUI PlayerName;
	public GameObject WinnerMark;
	public GameObject AddFriendButton;

	private int m_FriendWwwId;

	public void SetPlayerName(string aName)
	{
		PlayerName.text = aName;
	}

	public void SetGameWinner(bool aIsWinner)
	{
		WinnerMark.SetActive(aIsWinner);
	}

	public void ShowAddFriendButton(int aWwwId)
	{
		m_FriendWwwId = aWwwId;
		AddFriendButton.SetActive(true);
	}

	/// <summary>
	/// Add-friend button: sends the request once and hides the button.
	/// </summary>
	public void OnAddFriendButtonTriggered()
	{
		AsmodeeManager.Instance.ServerConnection.AddFriend(m_FriendWwwId);
		AddFriendButton.SetActive(false);
	}
}
