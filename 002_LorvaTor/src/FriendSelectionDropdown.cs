/*
 * Fills a friend-picking dropdown with one ChatUser entry per friend of the server connection.
 * Entries come from a queue filled by Initialize and refilled by OnFriendListReceived. Update adds
 * at most one entry per call, spaced by a small time step, and skips players that are not in the
 * main lobby or are already listed. The chosen friend is kept as a stored id in the application
 * configuration's online game parameters, with -1 meaning no friend. The label reads that id and
 * shows either the friend's name with the friend icon or the default localized term with the
 * random icon. Nothing is added or rebuilt until Initialize has run.
 */
using UnityEngine;
using System.Collections.Generic;
using LorvaTor.EltaVio;
using System;
using DG.Tweening;
using TMPro;
using System.Linq;
using UnityEngine.UI;
using I2.Loc;

public class FriendSelectionDropdown : DropdownComponent
{
    public GameObject ChatUserPrefab;
    public Transform ChatUsersContainer;

    public GameObject NoBuddiesText;

    public GameObject FriendUserIcon;
    public GameObject RandomUserIcon;

    //Delay the instantiation of chat users
    private Queue<Player> m_QueuedUsers = new Queue<Player>();
    /// <summary>
    /// Time of the last added entry; with TIME_NEXT_CHAT_USER at 0.01 s, entries are added at most
    /// once per 0.01 s.
    /// </summary>
    private float m_LastChatUserAdded;
    private const float TIME_NEXT_CHAT_USER = 0.01f;

    /// <summary>
    /// Entries currently in the list, also used to stop the same player from being added twice.
    /// </summary>
    private List<ChatUser> m_Friends = new List<ChatUser>();
    private Action<ChatUser> m_OnSelectUser;
    private Action<ChatUser> m_OnDeselectUser;

    private bool m_IsInitialized = false;

    /// <summary>
    /// The placeholder shows until the first entry is added. The subscription happens here, but the
    /// handler ignores events until Initialize runs.
    /// </summary>
    public void Start()
    {
        NoBuddiesText.SetActive(true);
        AsmodeeManager.Instance.ServerConnection.FriendListReceivedEvent += OnFriendListReceived;
    }

    /// <summary>
    /// Unsubscribes only while the manager instance still exists.
    /// </summary>
    public void OnDestroy()
    {
        if (AsmodeeManager.IsInstantiated)
        {
            AsmodeeManager.Instance.ServerConnection.FriendListReceivedEvent -= OnFriendListReceived;
        }
    }

    public void Update()
    {
        if (!m_IsInitialized)
        {
            return;
        }

        // One dequeue per call: a list of 20 friends needs at least 20 calls to fill.
        if ( (m_QueuedUsers.Count > 0) && UnityEngine.Time.time >= TIME_NEXT_CHAT_USER + m_LastChatUserAdded)
        {
            Player player = m_QueuedUsers.Dequeue();

            //Only add the user if they are a MainLobbyPlayer and not already in the friend list
            if (!AsmodeeManager.Instance.ServerConnection.MainLobbyPlayerList.Exists(p => p.DowPlayer.w_w_w_id == player.DowPlayer.w_w_w_id) || m_Friends.Exists(f => f.Player.DowPlayer.w_w_w_id == player.DowPlayer.w_w_w_id))
            {
                // A rejected player is already dequeued and the timer is not reset, so the next
                // call tries the next player at once.
                return;
            }

            m_LastChatUserAdded = UnityEngine.Time.time;


            NoBuddiesText.SetActive(false);

            ChatUser user = GameObject.Instantiate(ChatUserPrefab).GetComponent<ChatUser>();
            // Keeping the world position can leave an odd scale and depth, so scale is reset to
            // one here and z to 0 below.
            user.transform.SetParent(ChatUsersContainer, true);
            user.transform.localScale = Vector3.one;
            user.transform.SetAsLastSibling();

            user.SelectedUser += m_OnSelectUser;
            user.DeselectedUser += m_OnDeselectUser;

            RectTransform rect = user.GetComponent<RectTransform>();
            rect.anchoredPosition3D = new Vector3(rect.anchoredPosition3D.x, rect.anchoredPosition3D.y, 0);

            user.Initialize(player);

            // Restores a selection made earlier by marking the entry selected and telling the
            // caller through the select callback.
            if (player.DowPlayer.w_w_w_id == OnitamaApplicationManager.Instance.Configuration.OnlineGameParameters.SelectedFriendWwwId)
            {
                user.ForceSelection(true);
                m_OnSelectUser?.Invoke(user);
            }

            m_Friends.Add(user);
        }
    }

    /// <summary>
    /// Must run before Update or OnFriendListReceived do anything. It replaces the queue with a
    /// snapshot of the current friend list and clears the stored id to -1 when that player is no
    /// longer in the main lobby list. It then sets the label, and choosing a friend also turns off
    /// random-opponent selection.
    /// </summary>
    public void Initialize(Action<ChatUser> aOnSelectedCallback, Action<ChatUser> aOnDeselectedCallback)
    {
        m_OnSelectUser = aOnSelectedCallback;
        m_OnDeselectUser = aOnDeselectedCallback;

        m_QueuedUsers = new Queue<Player>(AsmodeeManager.Instance.ServerConnection.FriendList);

        RectTransform rect = DropDownListTemplate.transform as RectTransform;
        // A top-centre pivot makes the list grow downward when its height is tweened.
        rect.pivot = new Vector2(0.5f, 1.0f);

        m_IsInitialized = true;

        //Check if the selected friend is still a friend
        if (!AsmodeeManager.Instance.ServerConnection.MainLobbyPlayerList.Exists(p => p.DowPlayer.w_w_w_id == OnitamaApplicationManager.Instance.Configuration.OnlineGameParameters.SelectedFriendWwwId))
        {
            OnitamaApplicationManager.Instance.Configuration.OnlineGameParameters.SelectedFriendWwwId = -1;
        }

        Player player = AsmodeeManager.Instance.ServerConnection.FriendList.Find(f => f.DowPlayer.w_w_w_id == OnitamaApplicationManager.Instance.Configuration.OnlineGameParameters.SelectedFriendWwwId);
        if(player == null)
        {
            Localize selectedText = SelectedText.GetComponent<Localize>();
            selectedText.enabled = true;
            selectedText.SetTerm(DefaultText);

            FriendUserIcon.SetActive(false);
            RandomUserIcon.SetActive(true);
        }
        else
        {
            SelectedText.GetComponent<Localize>().enabled = false;
            SelectedText.text = player.DowPlayer.name;

            FriendUserIcon.SetActive(true);
            RandomUserIcon.SetActive(false);

            OnitamaApplicationManager.Instance.Configuration.OnlineGameParameters.SelectRandomOpponent = false;
        }
    }

    /// <summary>
    /// Rebuilds the list. Looping backwards keeps RemoveAt from shifting entries not yet visited,
    /// and a selected entry whose player left the friend list is toggled off before it is
    /// destroyed. Every entry is destroyed, so the filter below enqueues the whole new friend list.
    /// Older queued players are skipped by Update's duplicate check.
    /// </summary>
    public void OnFriendListReceived()
    {
        if(!m_IsInitialized)
        {
            return;
        }

        for (int i = m_Friends.Count - 1; i >= 0; --i)
        {
            if(!AsmodeeManager.Instance.ServerConnection.FriendList.Exists(f => f.DowPlayer.w_w_w_id == m_Friends[i].Player.DowPlayer.w_w_w_id) && m_Friends[i].IsSelected())
            {
                m_Friends[i].ToggleSelect();
            }

            GameObject.Destroy(m_Friends[i].gameObject);
            m_Friends.RemoveAt(i);
        }

        if(m_Friends.Count == 0)
        {
            NoBuddiesText.SetActive(true);
        }

        IEnumerable<Player> players = AsmodeeManager.Instance.ServerConnection.FriendList.Where(p => !m_Friends.Exists(f => f.Player.DowPlayer.w_w_w_id == p.DowPlayer.w_w_w_id));
        foreach (Player player in players)
        {
            m_QueuedUsers.Enqueue(player);
        }
    }

    /// <summary>
    /// Clears both the entries' selection state and the stored id.
    /// </summary>
    public void UnselectAllFriends()
    {
        foreach(ChatUser friend in m_Friends)
        {
            friend.ForceSelection(false);
        }

        OnitamaApplicationManager.Instance.Configuration.OnlineGameParameters.SelectedFriendWwwId = -1;
    }

    /// <summary>
    /// Only refreshes the label from the stored id and does not change it, so the random icon
    /// appears only when that id matches no friend.
    /// </summary>
    public void SelectRandomOpponent(bool aHideDropDown = true)
    {
        SetSelectedText();

        if(aHideDropDown)
        {
            HideDropdownList();
        }
    }

    /// <summary>
    /// Anchoring to the top edge makes sizeDelta.y the real height, so the tween opens the list to
    /// the content's height. The sequence is kept in DOTweenAnimation.
    /// </summary>
    protected override void ShowDropdownList()
    {
        //Activate List
        DropdownListContent.SetActive(true);
        DropdownArrowAnimator.SetBool("DropdownActive", true);

        ShadowContainer.gameObject.SetActive(true);
        ShadowContainer.GetComponent<Animator>().SetBool("ShowShadow", true);
        transform.SetParent(ShadowContainer.transform, true);

        RectTransform rect = DropDownListTemplate.transform as RectTransform;
        rect.anchorMin = new Vector2(0, 1);
        rect.anchorMax = new Vector2(1, 1);

        DOTweenAnimation = DOTween.Sequence()
            .Append(rect.DOSizeDelta(new Vector2(rect.sizeDelta.x, (DropdownListContent.transform as RectTransform).sizeDelta.y), DropdownTime))
            .Join(BackgroundImage.DOColor(DefaultColor, DropdownTime))
            .Join(BackgroundShadowImage.DOColor(DefaultColor, DropdownTime)); ;
    }

    /// <summary>
    /// Same display logic as in Initialize, but it leaves the random-opponent flag unchanged.
    /// </summary>
    private void SetSelectedText()
    {
        Player player = AsmodeeManager.Instance.ServerConnection.FriendList.Find(f => f.DowPlayer.w_w_w_id == OnitamaApplicationManager.Instance.Configuration.OnlineGameParameters.SelectedFriendWwwId);
        if (player == null)
        {
            Localize selectedText = SelectedText.GetComponent<Localize>();
            selectedText.enabled = true;
            selectedText.SetTerm(DefaultText);

            FriendUserIcon.SetActive(false);
            RandomUserIcon.SetActive(true);
        }
        else
        {
            SelectedText.GetComponent<Localize>().enabled = false;

            SelectedText.text = player.DowPlayer.name;

            FriendUserIcon.SetActive(true);
            RandomUserIcon.SetActive(false);
        }
    }

    /// <summary>
    /// Anchors are stretched to the whole parent, so a zero sizeDelta and anchored position make
    /// the list match its parent. Reparenting back, hiding the shadow and setting IsOpened to false
    /// happen only after the tween ends.
    /// </summary>
    protected override void HideDropdownList()
    {
        DropdownArrowAnimator.SetBool("DropdownActive", false);
        ShadowContainer.GetComponent<Animator>().SetBool("ShowShadow", false);

        SetSelectedText();

        RectTransform rect = DropDownListTemplate.transform as RectTransform;
        rect.anchorMin = new Vector2(0, 0);
        rect.anchorMax = new Vector2(1, 1);

        DOTweenAnimation = DOTween.Sequence()
            .Append(rect.DOSizeDelta(Vector2.zero, DropdownTime))
            .Join(rect.DOAnchorPos3D(Vector3.zero, DropdownTime))
            .AppendCallback(() =>
            {
                DropdownListContent.SetActive(false);
                transform.SetParent(OpponentDropdownInitParent, true);
                transform.SetAsLastSibling();

                ShadowContainer.gameObject.SetActive(false);

                IsOpened = false;
            });
    }
}
