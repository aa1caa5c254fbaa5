using com.zenmerix.async;
using DG.Tweening;
using LorvaTor;
using LorvaTor.EltaVio;
using LorvaTor.Audio;
using LorvaTor.ScreenModule;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Sockets;
using System.Security.Cryptography;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ChatScreen : MonoBehaviour
{
    public CanvasGroup CanvasGroup;
    public ScrollRect Scrollview;
    public RectTransform ChatHandleRectTransform;
    public ChatOptionHandle ChatHandleComponent;
    public GameObject ChatContent;
    public GameObject Handle;
    public GameObject FilterContainer;
    public GameObject ChatNodePrefab;
    public GameObject ChatUserPrefab;
    public Transform ChatNodesContainer;
    public Transform ChatUsersContainer;

    public GameObject EmptyChatUser;

    public Animator AllUsersButton;
    public Animator FriendsButton;
    public Animator IgnoreButton;

    public TMP_InputField MessageInputField;
    public TMP_InputField FilterInputField;

    [HideInInspector]
    public bool IsOpen;

    [SerializeField]
    GameObject NotificationIcon;

    Queue<ChatHistoryEntry> m_QueuedMessages = new Queue<ChatHistoryEntry>();
    Queue<Player> m_QueuedUsers = new Queue<Player>();
    float m_LastChatAddedEntry;
    const float TIME_NEXT_CHAT_ENTRY = 0.01f;
    bool m_IsLastChatEntryCurrent;

    float m_LastChatUserAdded;
    const float TIME_NEXT_CHAT_USER = 0.01f;

    List<ChatNode> m_ChatMessages = new List<ChatNode>();
    List<ChatUser> m_ChatUsers = new List<ChatUser>();

    enum EFilterState
    {
        None,
        AllUsers,
        FriendUsers,
        IgnoreUsers
    }

    EFilterState m_Filter = EFilterState.None;

    SettingsChatScreen SettingsChatScreen;

    public void Start()
    {
        SettingsChatScreen = LorvaTor.MonoSingleton<LorvaTor.ScreenModule.ScreenManager>.Instance.GetScreen(EScreen.SettingsChatScreen) as SettingsChatScreen;

        AsmodeeManager.Instance.ServerConnection.ChatMessageReceivedEvent += OnChatMessageReceivedHandler;
        AsmodeeManager.Instance.ServerConnection.ChatBlockedEvent += OnChatBlockedEventReceivedHandler;
        GameManager.Instance.OnEnterGame += OnEnterGame;
        GameManager.Instance.OnQuitGame += OnExitGame;

        AsmodeeManager.Instance.ServerConnection.PlayerInMainLobbyAdded += OnLobbyPlayerAddedHandler;
        AsmodeeManager.Instance.ServerConnection.PlayerInMainLobbyRemoved += OnLobbyPlayersRemovedHandler;
        AsmodeeManager.Instance.ServerConnection.OnMainLobbyEnteredEvent += OnMainLobbyEnteredHandler;
        AsmodeeManager.Instance.ServerConnection.GetLobbyChatMessageHistory();

        m_QueuedUsers = new Queue<Player>(AsmodeeManager.Instance.ServerConnection.MainLobbyPlayerList);

        foreach (var friend in AsmodeeManager.Instance.ServerConnection.FriendList)
        {
            OnLobbyPlayerAddedHandler(friend);
        }

        foreach (var ignored in AsmodeeManager.Instance.ServerConnection.IgnoreList)
        {
            OnLobbyPlayerAddedHandler(ignored);
        }

        AsmodeeManager.Instance.ServerConnection.FriendListReceivedEvent += OnFriendIgnoreListReceivedHandler;
        AsmodeeManager.Instance.ServerConnection.IgnoreListReceivedEvent += OnFriendIgnoreListReceivedHandler;
        AsmodeeManager.Instance.ServerConnection.FriendAddedEvent += OnFriendIgnorePlayerAdded;
        AsmodeeManager.Instance.ServerConnection.IgnoreAddedEvent += OnFriendIgnorePlayerAdded;
        AsmodeeManager.Instance.ServerConnection.FriendRemovedEvent += OnFriendIgnorePlayerRemoved;
        AsmodeeManager.Instance.ServerConnection.IgnoreRemovedEvent += OnFriendIgnorePlayerRemoved;

        AsmodeeManager.Instance.OnConnectionStatusChanged += OnConnectionStatusChangedHandler;

        LorvaTor.Localization.LocalizationInterface.OnLanguageChanged += ChatLanguageProfileReset;

        // Lancement sur la liste des joueurs dans le chat
        OnAllPlayersButtonTriggered();
        ChatContent.SetActive(false);
    }

    public void OnChatBlockedEventReceivedHandler(ClientChatBlockedRequest aChatBlockedRequest)
    {
        if (aChatBlockedRequest.blocked)
            GenericPopup.Show(EGenericPopupPreset.OkOnly, LorvaTor.Localization.LocalizationInterface.GetLocalizedText("Menus/ChatBlockedMessage"), new GenericPopupInfo());
        else if (aChatBlockedRequest.muted)
            GenericPopup.Show(EGenericPopupPreset.OkOnly, LorvaTor.Localization.LocalizationInterface.GetLocalizedText("Menus/ChatMutedMessage"), new GenericPopupInfo());
    }

    public void OnInputStartFocus(TMP_InputField aInputField)
    {
#if !UNITY_EDITOR
        TouchScreenKeyboard.Open(aInputField.text, TouchScreenKeyboardType.ASCIICapable);
#endif
        MessageInputField.keyboardType = TouchScreenKeyboardType.ASCIICapable;
    }

    public void Update()
    {
        if (m_QueuedMessages.Count > 0 && Time.time >= TIME_NEXT_CHAT_ENTRY + m_LastChatAddedEntry)
        {
            m_LastChatAddedEntry = Time.time;
            ChatNode newChatEntry = Instantiate(ChatNodePrefab).GetComponent<ChatNode>();
            newChatEntry.transform.SetParent(ChatNodesContainer, true);
            newChatEntry.transform.localScale = Vector3.one;
            newChatEntry.transform.SetAsLastSibling();
            RectTransform chatNodeRectTransform = newChatEntry.GetComponent<RectTransform>();
            chatNodeRectTransform.anchoredPosition3D = new Vector3(chatNodeRectTransform.anchoredPosition3D.x, chatNodeRectTransform.anchoredPosition3D.y, 0);
            newChatEntry.Initialize(m_QueuedMessages.Dequeue());
            m_ChatMessages.Add(newChatEntry);
            VerifyChatMessage(newChatEntry);
            if (newChatEntry.gameObject.activeSelf && !IsOpen && m_IsLastChatEntryCurrent)
                NotificationIcon.SetActive(true);
        }

        if (m_QueuedUsers.Count > 0 && Time.time >= TIME_NEXT_CHAT_USER + m_LastChatUserAdded)
        {
            m_LastChatUserAdded = Time.time;
            ChatUser newChatUser = Instantiate(ChatUserPrefab).GetComponent<ChatUser>();
            newChatUser.transform.SetParent(ChatUsersContainer, true);
            newChatUser.transform.localScale = Vector3.one;
            RectTransform chatUserRectTransform = newChatUser.GetComponent<RectTransform>();
            chatUserRectTransform.anchoredPosition3D = new Vector3(chatUserRectTransform.anchoredPosition3D.x, chatUserRectTransform.anchoredPosition3D.y, 0);
            newChatUser.Initialize(m_QueuedUsers.Dequeue());
            m_ChatUsers.Add(newChatUser);
            if (AsmodeeManager.Instance.ServerConnection.MainLobbyPlayerList.Exists(p => p.DowPlayer.w_w_w_id == newChatUser.Player.DowPlayer.w_w_w_id))
                newChatUser.transform.SetAsFirstSibling();
            else
                newChatUser.transform.SetAsLastSibling();

            VerifyChatUsersBasedOnFilter(newChatUser);
            if (ChatContent.activeInHierarchy)
                VerifyIfEmpty();
        }

        if (IsOpen)
        {
            if (Scrollview.horizontalNormalizedPosition > 0.999f)
            {
                ChatContent.SetActive(false);
                IsOpen = false;
            }
            if (!AsmodeeManager.Instance.IsLoggedIn())
            {
                CloseChatScreen();
            }
        }
        else
        {
            if (Scrollview.horizontalNormalizedPosition < 0.999f)
                OnOpenChatScreen();
        }
    }

    public void OnDestroy()
    {
        if (GameManager.IsInstantiated)
        {
            GameManager.Instance.OnQuitGame -= OnExitGame;
            GameManager.Instance.OnEnterGame -= OnEnterGame;
        }
        if (AsmodeeManager.IsInstantiated)
        {
            AsmodeeManager.Instance.ServerConnection.ChatMessageReceivedEvent -= OnChatMessageReceivedHandler;
            AsmodeeManager.Instance.ServerConnection.ChatBlockedEvent -= OnChatBlockedEventReceivedHandler;
            AsmodeeManager.Instance.ServerConnection.PlayerInMainLobbyAdded -= OnLobbyPlayerAddedHandler;
            AsmodeeManager.Instance.ServerConnection.PlayerInMainLobbyRemoved -= OnLobbyPlayersRemovedHandler;
            AsmodeeManager.Instance.ServerConnection.OnMainLobbyEnteredEvent -= OnMainLobbyEnteredHandler;
            AsmodeeManager.Instance.ServerConnection.FriendListReceivedEvent -= OnFriendIgnoreListReceivedHandler;
            AsmodeeManager.Instance.ServerConnection.IgnoreListReceivedEvent -= OnFriendIgnoreListReceivedHandler;
            AsmodeeManager.Instance.ServerConnection.FriendAddedEvent -= OnFriendIgnorePlayerAdded;
            AsmodeeManager.Instance.ServerConnection.IgnoreAddedEvent -= OnFriendIgnorePlayerAdded;
            AsmodeeManager.Instance.ServerConnection.FriendRemovedEvent -= OnFriendIgnorePlayerRemoved;
            AsmodeeManager.Instance.ServerConnection.IgnoreRemovedEvent -= OnFriendIgnorePlayerRemoved;

            AsmodeeManager.Instance.OnConnectionStatusChanged -= OnConnectionStatusChangedHandler;
        }

        LorvaTor.Localization.LocalizationInterface.OnLanguageChanged -= ChatLanguageProfileReset;
    }

    private void ChatLanguageProfileReset(string aLanguage)
    {
        foreach (ChatUser chatUser in m_ChatUsers)
            chatUser.RefreshRanking();

        foreach (ChatNode chatNode in m_ChatMessages)
            chatNode.TimeStampRefresh();
    }

    public void DisableHandle()
    {
        Handle.GetComponent<UnityEngine.UI.Image>().raycastTarget = false;
        CanvasGroup.blocksRaycasts = CanvasGroup.interactable = false;
    }

    public void EnableHandle()
    {
        Handle.GetComponent<UnityEngine.UI.Image>().raycastTarget = true;
        CanvasGroup.blocksRaycasts = CanvasGroup.interactable = true;
    }

    #region Friend/Ignore List
    void OnFriendIgnoreListReceivedHandler()
    {
        foreach (var friend in AsmodeeManager.Instance.ServerConnection.FriendList)
        {
            AddChatUser(friend);
        }

        foreach (var ignored in AsmodeeManager.Instance.ServerConnection.IgnoreList)
        {
            AddChatUser(ignored);
        }

        VerifyAllChatUsersBasedOnFilter();
        VerifyChatMessages();
    }
    #endregion

    void OnConnectionStatusChangedHandler(bool aIsLoggedIn)
    {
        if (!aIsLoggedIn)
        {
            CloseChatScreen();
        }
    }

    void VerifyChatUsersBasedOnFilter(ChatUser aChatUserToVerify)
    {
        if (!String.IsNullOrEmpty(FilterInputField.text) && !aChatUserToVerify.Player.DowPlayer.name.ToLower().Contains(FilterInputField.text.ToLower()))
        {
            aChatUserToVerify.gameObject.SetActive(false);
            return;
        }

        switch (m_Filter)
        {
            case EFilterState.FriendUsers:
                aChatUserToVerify.gameObject.SetActive(AsmodeeManager.Instance.ServerConnection.FriendList.Exists(p => p.DowPlayer.w_w_w_id == aChatUserToVerify.Player.DowPlayer.w_w_w_id));
                break;
            case EFilterState.IgnoreUsers:
                aChatUserToVerify.gameObject.SetActive(AsmodeeManager.Instance.ServerConnection.IgnoreList.Exists(p => p.DowPlayer.w_w_w_id == aChatUserToVerify.Player.DowPlayer.w_w_w_id));
                break;
            case EFilterState.AllUsers:
                if (AsmodeeManager.Instance.ServerConnection.Player != null && AsmodeeManager.Instance.ServerConnection.Player.DowPlayer.w_w_w_id == aChatUserToVerify.Player.DowPlayer.w_w_w_id)
                {
                    aChatUserToVerify.gameObject.SetActive(false);
                }
                else
                {
                    aChatUserToVerify.gameObject.SetActive(AsmodeeManager.Instance.ServerConnection.MainLobbyPlayerList.Exists(p => p.DowPlayer.w_w_w_id == aChatUserToVerify.Player.DowPlayer.w_w_w_id));
                }
                break;
        }
    }

    void VerifyAllChatUsersBasedOnFilter()
    {
        for (int i = 0; i < m_ChatUsers.Count; i++)
        {
            VerifyChatUsersBasedOnFilter(m_ChatUsers[i]);
        }
        VerifyIfEmpty();
    }

    void VerifyChatMessages()
    {
        foreach (ChatNode chatNode in m_ChatMessages)
        {
            VerifyChatMessage(chatNode);
        }
    }

    void VerifyIfEmpty()
    {
        bool isEmpty = true;
        foreach (ChatUser chatUser in m_ChatUsers)
        {
            if (chatUser.gameObject.activeInHierarchy)
            {
                isEmpty = false;
                break;
            }
        }

        string emptyLocKey = string.Empty;
        switch (m_Filter)
        {
            case EFilterState.FriendUsers:
                emptyLocKey = "EmptyListBuddy";
                break;
            case EFilterState.IgnoreUsers:
                emptyLocKey = "EmptyListIgnoredBuddy";
                break;
            case EFilterState.AllUsers:
                emptyLocKey = "EmptyListBuddy";
                break;
        }

        EmptyChatUser.SetActive(isEmpty);
        if (isEmpty)
        {
            EmptyChatUser.GetComponent<I2.Loc.Localize>().SetTerm("Menus/" + emptyLocKey);
        }
    }

    void VerifyChatMessage(ChatNode aChatNode)
    {
        bool isActive = true;
        if (AsmodeeManager.Instance.ServerConnection.IgnoreList.Exists(p => p.DowPlayer.w_w_w_id == aChatNode.ChatEntry.player_id))
        {
            isActive = false;
        }
        aChatNode.gameObject.SetActive(isActive);
    }

    void OnLobbyPlayerAddedHandler(Player aPlayerAdded)
    {
        ChatUser chatUser = m_ChatUsers.Find(c => c.Player.DowPlayer.w_w_w_id == aPlayerAdded.DowPlayer.w_w_w_id);
        if (chatUser == null)
        {
            AddChatUser(aPlayerAdded);
        }
        else
        {
            VerifyChatUsersBasedOnFilter(chatUser);
            chatUser.transform.SetAsFirstSibling();
        }
    }

    void OnLobbyPlayersRemovedHandler(Player aPlayerRemoved)
    {
        if (AsmodeeManager.Instance.ServerConnection.FriendList.Exists(p => p.DowPlayer.w_w_w_id == aPlayerRemoved.DowPlayer.w_w_w_id) 
         || AsmodeeManager.Instance.ServerConnection.IgnoreList.Exists(p => p.DowPlayer.w_w_w_id == aPlayerRemoved.DowPlayer.w_w_w_id))
        {
            ChatUser chatUser = m_ChatUsers.Find(c => c.Player.DowPlayer.w_w_w_id == aPlayerRemoved.DowPlayer.w_w_w_id);
            if (chatUser != null)
            {
                VerifyChatUsersBasedOnFilter(chatUser);
                chatUser.transform.SetAsLastSibling();
            }
        }
        else
        {
            RemoveChatUser(aPlayerRemoved);
        }
    }

    void OnFriendIgnorePlayerAdded(Player aPlayerAdded)
    {
        AddChatUser(aPlayerAdded);
    }

    void OnFriendIgnorePlayerRemoved(Player aPlayerRemoved)
    {
        if (!AsmodeeManager.Instance.ServerConnection.MainLobbyPlayerList.Exists(p => p.DowPlayer.w_w_w_id == aPlayerRemoved.DowPlayer.w_w_w_id))
        {
            RemoveChatUser(aPlayerRemoved);
        }
    }

    void AddChatUser(Player aPlayerAdded)
    {
        if (!m_ChatUsers.Exists(c => c.Player.DowPlayer.w_w_w_id == aPlayerAdded.DowPlayer.w_w_w_id)
            && !m_QueuedUsers.ToList().Exists(p => p.DowPlayer.w_w_w_id == aPlayerAdded.DowPlayer.w_w_w_id))
        {
            m_QueuedUsers.Enqueue(aPlayerAdded);
        }
    }

    void RemoveChatUser(Player aPlayerRemoved)
    {
        ChatUser userToRemove = m_ChatUsers.Find(cu => cu.Player.DowPlayer.w_w_w_id == aPlayerRemoved.DowPlayer.w_w_w_id);
        if (userToRemove != null)
        {
            m_ChatUsers.Remove(userToRemove);
            Destroy(userToRemove.gameObject);
            if (ChatContent.activeInHierarchy)
                VerifyIfEmpty();
        }
        else if (m_QueuedUsers.Contains(aPlayerRemoved))
        {
            m_QueuedUsers = new Queue<Player>(m_QueuedUsers.Where(qu => qu.DowPlayer.w_w_w_id != aPlayerRemoved.DowPlayer.w_w_w_id));
        }
    }

    void OnEnterGame(OnitamaGame aNewGame)
    {
        if (aNewGame.GameInfo.IsOnline)
        {
            ClearMessageList();
            try
            {
                AsmodeeManager.Instance.ServerConnection.GetGameChatMessageHistory(AsmodeeManager.Instance.ServerConnection.Persistence.CurrentGameDetails.game_id);
            }
            catch (Exception e)
            {
                Debug.LogError(e);
            }
        }

        FilterContainer.SetActive(!aNewGame.GameInfo.IsOnline);
        NotificationIcon.SetActive(false);
    }

    void OnExitGame()
    {
        FilterContainer.SetActive(true);
        NotificationIcon.SetActive(false);
    }

    void OnMainLobbyEnteredHandler()
    {
        ClearMessageList();
    }

    void ClearMessageList()
    {
        for (int i = m_ChatMessages.Count - 1; i >= 0; i--)
        {
            Destroy(m_ChatMessages[i].gameObject);
        }

        m_QueuedMessages = new Queue<ChatHistoryEntry>();
        m_ChatMessages.Clear();
    }

    void OnChatMessageReceivedHandler(ChatHistoryEntry aNewEntry, bool aIsCurrent)
    {
        m_QueuedMessages.Enqueue(aNewEntry);
        m_IsLastChatEntryCurrent = aIsCurrent;
    }

    public void CloseChatScreen()
    {
        IsOpen = false;

        Scrollview.enabled = false;
        DOTween.Sequence()
            .Append(DOTween.To(a => { Scrollview.horizontalNormalizedPosition = a; }, Scrollview.horizontalNormalizedPosition, 1, 0.2f))
            .Join(SettingsChatScreen.Options.GetHandleTweenMovement(Scrollview.horizontalNormalizedPosition, 1, 0.2f))
            .AppendCallback(() => {
                Scrollview.enabled = true;
                ChatContent.SetActive(false);
            });
    }

    public void OpenChatScreen()
    {
        if (SettingsChatScreen.Options.IsOpen) return;

        OnOpenChatScreen();

        Scrollview.enabled = false;
        DOTween.Sequence()
            .Append(DOTween.To(a => { Scrollview.horizontalNormalizedPosition = a;  }, Scrollview.horizontalNormalizedPosition, 0, 0.2f))
            .Join(SettingsChatScreen.Options.GetHandleTweenMovement(Scrollview.horizontalNormalizedPosition, 0, 0.2f))
            .AppendCallback(() => {
                Scrollview.enabled = true;
            });
    }

    void OnOpenChatScreen()
    {
        IsOpen = true;
        ChatContent.SetActive(true);
        NotificationIcon.SetActive(false);

        switch (m_Filter)
        {
            case EFilterState.AllUsers:
                AllUsersButton.SetBool("Selected", true);
                break;
            case EFilterState.FriendUsers:
                FriendsButton.SetBool("Selected", true);
                break;
            case EFilterState.IgnoreUsers:
                IgnoreButton.SetBool("Selected", true);
                break;
        }

        VerifyIfEmpty();
    }

    public void OnSendMessageButtonTriggered()
    {
        if (!String.IsNullOrEmpty(MessageInputField.text))
        {
            if (GameManager.Instance.CurrentGame && GameManager.Instance.CurrentGame.GameInfo.IsOnline)
            {
                AsmodeeManager.Instance.ServerConnection.SendGameChatMessage(MessageInputField.text);
            }
            else
            {
                AsmodeeManager.Instance.ServerConnection.SendLobbyChatMessage(MessageInputField.text);
            }
            MessageInputField.text = string.Empty;
        }
    }


    public static Color HexToColor(string hex)
    {
        hex = hex.Replace("0x", string.Empty);
        hex = hex.Replace("#", string.Empty);
        byte a = 255;
        byte r = byte.Parse(hex.Substring(0, 2), NumberStyles.HexNumber);
        byte g = byte.Parse(hex.Substring(2, 2), NumberStyles.HexNumber);
        byte b = byte.Parse(hex.Substring(4, 2), NumberStyles.HexNumber);
        if (hex.Length == 8)
        {
            a = byte.Parse(hex.Substring(6, 2), NumberStyles.HexNumber);
        }
        return new Color32(r, g, b, a);
    }

    #region Buttons

    public void OnAllPlayersButtonTriggered()
    {
        if (m_Filter == EFilterState.AllUsers)
            return;

        m_Filter = EFilterState.AllUsers;
        AllUsersButton.SetBool("Selected", true);
        FriendsButton.SetBool("Selected", false);
        IgnoreButton.SetBool("Selected", false);

        VerifyAllChatUsersBasedOnFilter();
    }

    public void OnFriendPlayersButtonTriggered()
    {
        if (m_Filter == EFilterState.FriendUsers)
            return;

        m_Filter = EFilterState.FriendUsers;
        AllUsersButton.SetBool("Selected", false);
        FriendsButton.SetBool("Selected", true);
        IgnoreButton.SetBool("Selected", false);

        VerifyAllChatUsersBasedOnFilter();
    }

    public void OnIgnorePlayersButtonTriggered()
    {
        if (m_Filter == EFilterState.IgnoreUsers)
            return;

        m_Filter = EFilterState.IgnoreUsers;
        AllUsersButton.SetBool("Selected", false);
        FriendsButton.SetBool("Selected", false);
        IgnoreButton.SetBool("Selected", true);

        VerifyAllChatUsersBasedOnFilter();
    }

    public void OnChatUserNameFilterValueChanged()
    {
        VerifyAllChatUsersBasedOnFilter();
    }

    public void OnDebugChatUserNameFilterValueChanged()
    {
    }
    #endregion

    public void OnPointerDown()
    {
        ChatHandleComponent.OnPointerDown();
    }

    public void OnPointerUp()
    {
        ChatHandleComponent.OnPointerUp();
        if (GameManager.Instance.CurrentGame != null && GameManager.Instance.CurrentGame.GameFlow.State == GameFlow.EGameFlowState.GameEnded)
        {
            CloseChatScreen();
            return;
        }
        if (Mathf.Abs(Scrollview.velocity.x) > SettingsChatScreen.MIN_VELOCITY && Mathf.Abs(Scrollview.velocity.x) < SettingsChatScreen.VELOCITY_BOOST)
        {
            Scrollview.velocity = new Vector2((Scrollview.velocity.x < 0 ? -1 : 1) * SettingsChatScreen.VELOCITY_BOOST, 0);
        }
        else if (IsOpen && Scrollview.horizontalNormalizedPosition < 0.05)
        {
            CloseChatScreen();
        }
        else if (!IsOpen && Scrollview.horizontalNormalizedPosition > 0.95)
        {
            OpenChatScreen();
        }
        else if (Scrollview.horizontalNormalizedPosition > 0.5 )
        {
            Scrollview.velocity = new Vector2(-SettingsChatScreen.VELOCITY_BOOST, 0);
        }
        else
        {
            Scrollview.velocity = new Vector2(SettingsChatScreen.VELOCITY_BOOST, 0);
        }

        AudioInterface.PlaySound("Onitama_Open Tab");
    }

    public void OnOptionsScreenMoved(Vector2 aNewPosition)
    {
        ChatHandleRectTransform.anchoredPosition = new Vector2(0, m_HandleOffset + aNewPosition.x * 2000);
    }

    public Tweener GetHandleTweenMovement(float aCurrentPosition, float aTargetPosition, float aAnimTime)
    {
        return DOTween.To(a => { ChatHandleRectTransform.anchoredPosition = new Vector2(0, m_HandleOffset + a * 2000); }, aCurrentPosition, aTargetPosition, aAnimTime);
    }

    float m_HandleOffset = 0;

    public void SetOffset(float aOffset)
    {
        m_HandleOffset = aOffset;
        OnOptionsScreenMoved(new Vector2(0, 0));
    }
}
