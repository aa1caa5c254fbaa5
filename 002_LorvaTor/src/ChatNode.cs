/*
 * Builds one chat message row from a ChatHistoryEntry, using one of two mirrored layouts: one for
 * the connected player's own messages and one for everyone else's. Initialize stores the entry and
 * its timestamp, shows one header and one message bubble, hides the other pair, and fills in the
 * name, time and text. TimeStampRefresh re-formats the stored timestamp into the time label of
 * whichever header Initialize activated, so it only gives a meaningful result after Initialize has
 * run.
 */
using AsmodeeNet.RestApi;
using com.zenmerix.async;
using LorvaTor;
using LorvaTor.EltaVio;
using TMPro;
using UnityEngine;

/// <summary>
/// Represents one chat node (message) inside a chat history. 
/// </summary>
public class ChatNode : MonoBehaviour
{
	public GameObject MainUserHeader;
	public GameObject OtherUsersHeader;

	public TextMeshProUGUI OtherUserName;
	public TextMeshProUGUI MainUserName;
	public TextMeshProUGUI OtherUserChatTime;
	public TextMeshProUGUI MainUserChatTime;
	
	[Header("Chat Message")]
	[SerializeField]
	private GameObject MainUserChatMessage;
	[SerializeField]
	private TextMeshProUGUI MainUserChatText;
	
	[SerializeField]
	private GameObject OtherUserChatMessage;
	[SerializeField]
	private TextMeshProUGUI OtherUserChatText;

	public ChatHistoryEntry ChatEntry { get; private set; }
	
	/// <summary>
	/// A copy of the entry's Unix timestamp, so TimeStampRefresh can rebuild the time text without
	/// going back to the entry.
	/// </summary>
	private long m_TimeStamp;

	/// <summary>
	/// Initializes the specified chat entry..
	/// </summary>
	/// <param name="aEntry">A entry.</param>
	public void Initialize(ChatHistoryEntry aEntry)
	{
		ChatEntry = aEntry;
		m_TimeStamp = ChatEntry.timestamp;
		// The sender is identified by comparing the entry's from string with the connected
		// player's name, not by an id.
		if (aEntry.from == MonoSingleton<AsmodeeManager>.Instance.ServerConnection.Persistence.ConnectedPlayer.name)
		{
			// it is from the player himself
			MainUserHeader.SetActive(true);
			OtherUsersHeader.SetActive(false);
			
			MainUserName.text = aEntry.from;
            MainUserChatTime.text = TimeUtility.FormatDateTime(TimeUtility.UnixTimeStampToDateTime(m_TimeStamp));
			
			MainUserChatMessage.SetActive(true);
			OtherUserChatMessage.SetActive(false);
			MainUserChatText.text = aEntry.text;
		}
		else
		{
			// it is from another player
			MainUserHeader.SetActive(false);
			OtherUsersHeader.SetActive(true);
			
			OtherUserName.text = aEntry.from;
            OtherUserChatTime.text = TimeUtility.FormatDateTime(TimeUtility.UnixTimeStampToDateTime(m_TimeStamp));
			
			MainUserChatMessage.SetActive(false);
			OtherUserChatMessage.SetActive(true);
			OtherUserChatText.text = aEntry.text;
		}
	}

    public void TimeStampRefresh()
    {
        // The active state of MainUserHeader records which layout Initialize chose, so it decides
        // which time label to refresh.
        if (MainUserHeader.activeSelf)
        {
            MainUserChatTime.text = TimeUtility.FormatDateTime(TimeUtility.UnixTimeStampToDateTime(m_TimeStamp));
        }
        else
        {
            OtherUserChatTime.text = TimeUtility.FormatDateTime(TimeUtility.UnixTimeStampToDateTime(m_TimeStamp));
        }
    }
}
