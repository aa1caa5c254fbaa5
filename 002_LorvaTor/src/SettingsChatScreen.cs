/*
 * Overlay that hosts the chat and options panels. It shows the chat button only while the server
 * connection reports a login, checked every frame. It lifts both panels by a fraction of the
 * canvas height when a game is entered and drops them back to zero on quit. The back button closes
 * the options panel first, then the chat.
 */
using UnityEngine;
using UnityEngine.UI;
using LorvaTor;
using LorvaTor.EltaVio;
using LorvaTor.ScreenModule;

public class SettingsChatScreen : BaseScreen
{
    public GameObject ChatButton;
    public ChatOptionHandle ChatHandle;
    public ChatScreen Chat;
    public OptionScreen Options;
    public GameObject ButtonChat, ButtonOption;

    public static float MIN_VELOCITY = 700;
    public static float VELOCITY_BOOST = 7500;

    private void Start()
    {
        GameManager.Instance.OnEnterGame += OnEnterGameHandler;
        GameManager.Instance.OnQuitGame += OnQuitGameHandler;
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        if (GameManager.IsInstantiated)
        {
            GameManager.Instance.OnEnterGame -= OnEnterGameHandler;
            GameManager.Instance.OnQuitGame -= OnQuitGameHandler;
        }
    }

    void Update() {
        if((AsmodeeManager.Instance.ServerConnection != null) && AsmodeeManager.Instance.ServerConnection.IsLoggedIn) {
            // Toggles only when the login state changes, so Enable is not called every frame.
            if(!ChatButton.activeSelf) {
                ChatButton.SetActive(true);
                ChatHandle.Enable(true);
            }
        } else {
            if(ChatButton.activeSelf) {
                ChatButton.SetActive(false);
                ChatHandle.Enable(false);
            }
        }
    }

    private void OnEnterGameHandler(OnitamaGame aGame)
    {
        Options.SetOptionScreen();

        var canvas = GetComponentInChildren<Canvas>();
        var cam = GetComponentInChildren<Camera>();
        float bottomOffset = 0.35f;
        // An aspect at or below 0.5 means a screen at least twice as tall as wide. With a
        // 1920-unit canvas the lift is 672 normally and 566.4 on such screens.
        if(cam != null && cam.aspect <= 0.5f) {
            bottomOffset = 0.295f;
       }
        float offset = (canvas.transform as RectTransform).sizeDelta.y * bottomOffset;
        Options.SetOffset(offset);
        Chat.SetOffset(offset);
    }

    private void OnQuitGameHandler()
    {
        Options.SetOptionScreen();

        Options.SetOffset(0);
        Chat.SetOffset(0);
    }

    public override bool OnBackButtonClick() {
        if(Options.IsOpen) {
            Options.CloseOptionScreen();
            return true;
        } else if (Chat.IsOpen) {
            Chat.CloseChatScreen();
            return true;
        }

        return false;
    }
}
