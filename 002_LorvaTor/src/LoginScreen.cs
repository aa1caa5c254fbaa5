/*
 * Runs the sign-in screen. Start checks connectivity and prefills the saved username. InitInfo
 * supplies the sign-up and connect paths. The login button sends the typed credentials to
 * AsmodeeManager.Login and locks the UI until one of its two callbacks unlocks it. On success the
 * username is saved and the screen closes; on failure an error text is shown.
 */
using System.Collections.Generic;
using AsmodeeNet.OAuth2;
using I2.Loc;
using LorvaTor;
using LorvaTor.EltaVio;
using LorvaTor.Localization;
using LorvaTor.ScreenModule;
using LorvaTor.StoreModule;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class LoginScreen : BaseScreen
{
    [Header("References")]
    public CanvasGroup UICanvasGroup;
    public TMP_InputField UsernameInputField;
    [SerializeField]
    private GameObject ErrorMessageText;

    [Header("Forgot Password URL")]
    public string ForgotPasswordUrl = "https://www.accounts.example/en/reset/";

    private string m_Username = string.Empty;
    private string m_Password = string.Empty;

    private string m_SignUpPath = string.Empty;
    private string m_ConnectPath = string.Empty;

    #region Unity Functions

    private void Start()
    {
        // On regarde si l'utilisateur est connecté à internet.
        NetworkChecker.Instance.OnPingValueChanged += OnConnectivityChangedHandler;

        // Offline, the popup replaces the screen and the username is not prefilled.
        if (!NetworkChecker.Instance.IsConnected)
            ShowConnectionLostPopup();
        else
        {
            string usernameLoaded = AsmodeeManager.Instance.GetLoginUsername();
            UsernameInputField.text = usernameLoaded;
            m_Username = usernameLoaded;

            ErrorMessageText.SetActive(false);
        }
    }

    private new void OnDestroy()
    {
        base.OnDestroy();

        // Only touches NetworkChecker when an instance exists, so teardown does not go through
        // Instance needlessly.
        if (NetworkChecker.IsInstantiated)
            NetworkChecker.Instance.OnPingValueChanged -= OnConnectivityChangedHandler;
    }

    #endregion

    public void OnConnectivityChangedHandler(bool aConnected)
    {
        if (!aConnected)
            ShowConnectionLostPopup();
    }

    private void ShowConnectionLostPopup()
    {
        ScreenManager.Instance.HideScreenIfShowed(EScreen.LoginScreen);

        GenericPopup.Show(EGenericPopupPreset.OkOnly, LocalizationInterface.GetLocalizedText("ErrorMsg/NoConnection"),
                    LocalizationInterface.GetLocalizedText("ErrorMsg/ConnectionRequired"), new GenericPopupInfo());
    }


    #region Lifecycle

    /// <summary>
    /// Expects a List&lt;string&gt; where index 0 is the sign-up path and index 1 is the connect
    /// path. For ["a","b","c"], "c" is ignored. Null or non-list input leaves both paths empty.
    /// </summary>
    public override void InitInfo(object aInitInfo = null)
    {
        if (aInitInfo != null)
        {
            List<string> infos = aInitInfo as List<string>;
            if (infos != null)
            {
                for (int i = 0; i < infos.Count; ++i)
                {
                    switch (i)
                    {
                        case 0:// Creation du compte
                            m_SignUpPath = infos[0];
                            break;
                        case 1: // Connexion au compte
                            m_ConnectPath = infos[1];
                            break;
                    }
                }
            }
        }
    }

    #endregion

    #region Connect Functions
    /// <summary>
    /// Success callback of Login. The skin is granted only if AsmodeeManager reports a logged-in
    /// state. The username is then stored in the saved configuration and the screen hides.
    /// </summary>
    private void ConnectionResult()
    {   
        if (AsmodeeManager.Instance.IsLoggedIn())
            StoreManager.Instance.GiveProductWithID(EStoreProductId.skin_fantasy);

        UICanvasGroup.interactable = true;

        // Register username in mobilePush
        OneSignalManager.Instance.SetTag(m_Username);
        
        OnitamaApplicationManager.Instance.Configuration.LoginParams.Username = m_Username;
        OnitamaApplicationManager.Instance.SaveGameConfiguration(false);

        OnBackButtonClick();
    }

    /// <summary>
    /// Failure callback. The error text shows for every failure, but its term is switched to
    /// ServerDownMsg only for statuses 400, 404 and 500. Other statuses keep the current term.
    /// </summary>
    private void OnConnectionFailed(OAuthError aError)
    {
        UICanvasGroup.interactable = true;
        ErrorMessageText.SetActive(true);

        //if the server is down, warn the user
        if (aError.status == 500 || aError.status == 404 || aError.status == 400)
        {
            ErrorMessageText.GetComponent<Localize>().SetTerm("ErrorMsg/ServerDownMsg");
        }
    }

    #endregion

    #region Button
    public void OnRegisterButtonTriggered()
    {
        // The passed string is the sign-up path plus "-->LoginScreen", e.g. "x-->LoginScreen".
        ScreenManager.Instance.ShowScreen(EScreen.RegisterPopupScreen, m_SignUpPath+"-->"+"LoginScreen");

        // Et on se cache
        ScreenManager.Instance.HideScreen(this, true);
    }

    public void OnLoginButtonTriggered()
    {
        AsmodeeManager.Instance.Login(m_ConnectPath, m_Username, m_Password,
                                               new System.Action(ConnectionResult), new System.Action<OAuthError>(OnConnectionFailed));

        // Stays false until ConnectionResult or OnConnectionFailed sets it back to true.
        UICanvasGroup.interactable = false;
    }

    public override bool OnBackButtonClick()
    {
        ScreenManager.Instance.HideScreenIfShowed(this);
        return true;
    }

    public void OnUsernameChanged(string aNewUsername)
    {
        // Edits made while a login is pending are not stored, so the credentials already sent stay
        // unchanged.
        if (UICanvasGroup.interactable)
            m_Username = aNewUsername;
    }

    public void OnPasswordChanged(string aNewPassword)
    {
        if (UICanvasGroup.interactable)
            m_Password = aNewPassword;
    }

    public void OnForgotPassword()
    {
        Application.OpenURL(ForgotPasswordUrl);
    }

    #endregion
}
