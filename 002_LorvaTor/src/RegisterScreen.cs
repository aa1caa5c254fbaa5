/*
 * Runs the account sign-up form. Each field's change handler stores the new value, validates it on
 * its own, colors the field and shows or hides its error panel, then rechecks the whole form to
 * enable the register button. Submitting locks the content and sends the account request. On
 * success the screen logs in with the stored credentials, sets a push tag, logs an analytics
 * event, grants a product and closes. On failure it unlocks the content and maps the server's
 * status or error code to one field's error panel. InitInfo supplies the sign-up and connect paths
 * that the success path uses.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using AsmodeeNet.OAuth2;
using AsmodeeNet.Web;
using I2.Loc;
using LorvaTor;
using LorvaTor.EltaVio;
using LorvaTor.Localization;
using LorvaTor.ScreenModule;
using LorvaTor.StoreModule;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class RegisterScreen : BaseScreen
{
	public Toggle NewletterToggle;

	public Button RegisterButton;

	public TextMeshProUGUI LoginTxt;

	public TextMeshProUGUI PasswordTxt;

	public TextMeshProUGUI EmailTxt;

	public TextMeshProUGUI ConfirmPasswordTxt;

	public GameObject LoginErrorPanel;

	public GameObject EmailErrorPanel;

	public GameObject PasswordErrorPanel;

	public GameObject ConfirmPasswordErrorPanel;

	public TextMeshProUGUI LoginErrorTxt;

	public TextMeshProUGUI EmailErrorTxt;

	public TextMeshProUGUI PasswordErrorTxt;

	public TextMeshProUGUI ConfirmPasswordErrorTxt;

	public CanvasGroup ContentCanvasGroup;

	/// <summary>
	/// The length range is inclusive, with x as the minimum and y as the maximum: "abc" (3) fails
	/// and "abcd" (4) passes.
	/// </summary>
	private static Vector2 UsernameMinMax = new Vector2(4f, 50f);

	/// <summary>
	/// With a minimum of 1, this only requires a non-empty password of at most 50 characters.
	/// </summary>
	private static Vector2 PasswordMinMax = new Vector2(1f, 50f);

	/// <summary>
	/// One character from this set anywhere in the username makes it invalid.
	/// </summary>
	private const string PATTERN_LOGIN = "[()#|@^*%�!?:;.,$~]";

	/// <summary>
	/// The pattern is anchored at both ends, so the whole string must match. IgnoreCase at the call
	/// site lets uppercase letters pass even though the classes list only lowercase.
	/// </summary>
	private const string PATTERN_MAIL = "\\A(?:[a-z0-9!#$%&'*+/=?^_`{|}~-]+(?:\\.[a-z0-9!#$%&'*+/=?^_`{|}~-]+)*@(?:[a-z0-9](?:[a-z0-9-]*[a-z0-9])?\\.)+[a-z0-9](?:[a-z0-9-]*[a-z0-9])?)\\Z";

	private bool m_RegisterToNewsletter;

	private string m_Username;

	private string m_Email;

	private string m_Password;

	private string m_PasswordConfirmation;

	/// <summary>
	/// Both paths stay empty when InitInfo gets no usable list, and login and analytics then
	/// receive empty strings.
	/// </summary>
	private string m_SignUpPath = string.Empty;

	private string m_ConnectPath = string.Empty;

	private void Start()
	{
		// OnDestroy removes this subscription.
		MonoSingleton<NetworkChecker>.Instance.OnPingValueChanged += OnConnectivityChangedHandler;
		// The toggle handler only runs on a change, so the starting value is read here.
		m_RegisterToNewsletter = NewletterToggle.isOn;
		// All field values are null at this point, so the button starts disabled.
		UpdateRegisterButton();
		LoginErrorPanel.SetActive(false);
		EmailErrorPanel.SetActive(false);
		PasswordErrorPanel.SetActive(false);
		ConfirmPasswordErrorPanel.SetActive(false);
	}

	private void OnDestroy()
	{
		base.OnDestroy();
		// Unsubscribes only while the checker still exists during teardown.
		if (MonoSingleton<NetworkChecker>.IsInstantiated)
		{
			MonoSingleton<NetworkChecker>.Instance.OnPingValueChanged -= OnConnectivityChangedHandler;
		}
	}

	public void OnConnectivityChangedHandler(bool aConnected)
	{
		// Only the disconnect case acts; a reconnect does nothing.
		if (!aConnected)
		{
			MonoSingleton<ScreenManager>.Instance.HideScreenIfShowed(EScreen.RegisterPopupScreen, false, null);
			GenericPopup.Show(EGenericPopupPreset.OkOnly, LocalizationInterface.GetLocalizedText("Menus/Register"), LocalizationInterface.GetLocalizedText("ErrorMsg/ConnectionRequired"), new GenericPopupInfo());
		}
	}

	public override void InitInfo(object aInitInfo = null)
	{
		if (aInitInfo == null)
		{
			return;
		}
		List<string> paths = aInitInfo as List<string>;
		if (paths == null)
		{
			return;
		}
		// Index 0 sets the sign-up path and index 1 sets the connect path. A one-element list
		// leaves the connect path empty, and any extra entries are ignored.
		for (int i = 0; i < paths.Count; i++)
		{
			switch (i)
			{
			case 0:
				m_SignUpPath = paths[0];
				break;
			case 1:
				m_ConnectPath = paths[1];
				break;
			}
		}
	}

	private void OnAccountCreationSuccess()
	{
		MonoSingleton<OneSignalManager>.Instance.SetTag(m_Username);
		// Logs in with the values typed into the form and passes only a failure callback.
		MonoSingleton<AsmodeeManager>.Instance.Login(m_ConnectPath, m_Username, m_Password, null, OnLoginFail);
		Dictionary<string, object> eventProperties = new Dictionary<string, object>();
		// The opt-in is sent as the text "TRUE" or "FALSE", not as a bool.
		eventProperties.Add("is_email_opt_in", m_RegisterToNewsletter ? "TRUE" : "FALSE");
		eventProperties.Add("signup_path", m_SignUpPath);
		MonoSingleton<AmplitudeManager>.Instance.LogEvent(EAmplitudeEvent.CREATE_ASMODEENET_ACCOUNT, eventProperties);
		MonoSingleton<StoreManager>.Instance.GiveProductWithID(EStoreProductId.skin_fantasy);
		MonoSingleton<ScreenManager>.Instance.HideScreen(this, false);
	}

	private void OnLoginFail(OAuthError aError)
	{
		// Only a timeout shows a popup; every other login error is dropped silently.
		if (aError.error != "timeout")
		{
			return;
		}
		GenericPopup.Show(EGenericPopupPreset.OkOnly, LocalizationInterface.GetLocalizedText("ErrorMsg/LoginFailed"), LocalizationInterface.GetLocalizedText("ErrorMsg/ServerDownMsg"), new GenericPopupInfo());
	}

	private void OnAccountCreationFailure(WebError aError)
	{
		// Undoes the lock set by OnRegisterButtonTriggerd so the user can edit and resubmit.
		ContentCanvasGroup.interactable = true;
		// The cast requires the error to be an ApiResponseError, otherwise it throws before any
		// panel changes.
		ApiResponseError apiError = (ApiResponseError)aError;
		Debug.Log(aError.error);
		// All panels are cleared first, so at most one server error shows afterward.
		LoginErrorPanel.SetActive(false);
		EmailErrorPanel.SetActive(false);
		PasswordErrorPanel.SetActive(false);
		ConfirmPasswordErrorPanel.SetActive(false);
		// These statuses are checked before any error code and are shown under the
		// confirm-password field.
		if (aError.status == 500 || aError.status == 404 || aError.status == 400)
		{
			ConfirmPasswordErrorPanel.SetActive(true);
			ConfirmPasswordErrorTxt.GetComponent<Localize>().SetTerm("ErrorMsg/ServerDownMsg");
		}
		else if (apiError.error_code.Contains(ERegisterErrorCode.API001.ToString()))
		{
			EmailErrorPanel.SetActive(true);
			EmailErrorTxt.GetComponent<Localize>().SetTerm("ErrorMsg/InvalidEmailMsg");
		}
		else if (apiError.error_code.Contains(ERegisterErrorCode.API003.ToString()))
		{
			return;
		}
		else if (apiError.error_code.Contains(ERegisterErrorCode.API006.ToString()))
		{
			// API006 is split by the message text, tested in order: "Password", then "invalid",
			// then everything else.
			if (aError.error.Contains("Password"))
			{
				PasswordErrorPanel.SetActive(true);
				PasswordErrorTxt.GetComponent<Localize>().SetTerm("ErrorMsg/WeakPasswordMsg");
			}
			else if (aError.error.Contains("invalid"))
			{
				LoginErrorPanel.SetActive(true);
				LoginErrorTxt.GetComponent<Localize>().SetTerm("ErrorMsg/InvalidChatacterLogin");
			}
			else
			{
				LoginErrorPanel.SetActive(true);
				LoginErrorTxt.GetComponent<Localize>().SetTerm("ErrorMsg/NoEmailEnteredMsg");
			}
		}
		else if (apiError.error_code.Contains(ERegisterErrorCode.API011.ToString()))
		{
			EmailErrorPanel.SetActive(true);
			EmailErrorTxt.GetComponent<Localize>().SetTerm("ErrorMsg/EmailRegisteredMsg");
		}
		else if (apiError.error_code.Contains(ERegisterErrorCode.API012.ToString()))
		{
			return;
		}
		else if (apiError.error_code.Contains(ERegisterErrorCode.API013.ToString()))
		{
			LoginErrorPanel.SetActive(true);
			LoginErrorTxt.GetComponent<Localize>().SetTerm("Messages/UsernameUsed");
		}
	}

	private void UpdateRegisterButton()
	{
		// The && short-circuits, so m_Password.Equals is reached only after IsValidPassword has
		// proven m_Password non-null. With password "abc" and confirmation "abd", every check
		// passes except the last, so the button stays disabled.
		bool isValid = IsValidLogin(m_Username, null) && IsValidMail(m_Email) && IsValidPassword(m_Password) && m_Password.Equals(m_PasswordConfirmation);
		RegisterButton.interactable = isValid;
	}

	public void OnRegisterButtonTriggerd()
	{
		// Keeps the form locked while the request runs. Failure unlocks it, and success hides the
		// screen.
		ContentCanvasGroup.interactable = false;
		MonoSingleton<AsmodeeManager>.Instance.RestApi.CreateNewAccount(m_Username, m_Password, m_Email, m_RegisterToNewsletter, OnAccountCreationSuccess, OnAccountCreationFailure);
	}

	public void OnUsernameModified(string aNewUsername)
	{
		m_Username = aNewUsername;
		// Passing the error text lets the validator write the length or character message into it.
		if (IsValidLogin(m_Username, LoginErrorTxt))
		{
			LoginTxt.color = Color.black;
			LoginErrorPanel.SetActive(false);
		}
		else
		{
			LoginTxt.color = Color.red;
			LoginErrorPanel.SetActive(true);
		}
		UpdateRegisterButton();
	}

	public void OnEmailModified(string aNewEmail)
	{
		m_Email = aNewEmail;
		if (IsValidMail(m_Email))
		{
			EmailTxt.color = Color.black;
			EmailErrorPanel.SetActive(false);
		}
		else
		{
			EmailTxt.color = Color.red;
			EmailErrorPanel.SetActive(true);
			EmailErrorTxt.GetComponent<Localize>().SetTerm("ErrorMsg/InvalidEmailMsg");
		}
		UpdateRegisterButton();
	}

	public void OnPasswordModified(string aNewPassword)
	{
		m_Password = aNewPassword;
		if (IsValidPassword(m_Password))
		{
			PasswordTxt.color = Color.black;
		}
		else
		{
			PasswordTxt.color = Color.red;
		}
		// Changing the password rechecks only the confirmation's color; the confirmation error
		// panel is updated only by its own handler.
		if (string.Equals(m_Password, m_PasswordConfirmation))
		{
			ConfirmPasswordTxt.color = Color.black;
		}
		else
		{
			ConfirmPasswordTxt.color = Color.red;
		}
		UpdateRegisterButton();
	}

	public void OnPasswordConfirmationModified(string aNewPasswordConfirmation)
	{
		m_PasswordConfirmation = aNewPasswordConfirmation;
		if (string.Equals(m_Password, m_PasswordConfirmation))
		{
			ConfirmPasswordErrorPanel.SetActive(false);
			ConfirmPasswordTxt.color = Color.black;
			// Clears the text directly, unlike the failure path, which sets a localization term.
			ConfirmPasswordErrorTxt.text = string.Empty;
		}
		else
		{
			ConfirmPasswordTxt.color = Color.red;
			ConfirmPasswordErrorPanel.SetActive(true);
			ConfirmPasswordErrorTxt.GetComponent<Localize>().SetTerm("ErrorMsg/PasswordNotSameMsg");
		}
		UpdateRegisterButton();
	}

	public void OnToggleNewsletterModified(bool aRegisterValue)
	{
		m_RegisterToNewsletter = aRegisterValue;
	}

	public static bool IsValidMail(string aString)
	{
		if (string.IsNullOrEmpty(aString))
		{
			return false;
		}
		return Regex.IsMatch(aString, PATTERN_MAIL, RegexOptions.IgnoreCase);
	}

	public static bool IsValidLogin(string aString, TextMeshProUGUI aErrorText = null)
	{
		if (string.IsNullOrEmpty(aString))
		{
			return false;
		}
		// The lengths are compared against float bounds. A 51-character name exceeds y = 50 and
		// fails.
		if (aString.Length < UsernameMinMax.x || aString.Length > UsernameMinMax.y)
		{
			if (aErrorText != null)
			{
				aErrorText.text = LocalizationInterface.GetLocalizedText("ErrorMsg/UsernameLengthError");
			}
			return false;
		}
		// A match means a forbidden character was found, so the result is inverted. When an error
		// text is given, only a failing result writes into it.
		bool isValid = !Regex.IsMatch(aString, PATTERN_LOGIN, RegexOptions.IgnoreCase | RegexOptions.CultureInvariant);
		if (!isValid && aErrorText != null)
		{
			aErrorText.text = LocalizationInterface.GetLocalizedText("ErrorMsg/InvalidChatacterLogin");
		}
		return isValid;
	}

	public static bool IsValidPassword(string aString)
	{
		if (string.IsNullOrEmpty(aString))
		{
			return false;
		}
		// Any length from 1 to 50 is accepted, and no content rules apply.
		if (aString.Length < PasswordMinMax.x || aString.Length > PasswordMinMax.y)
		{
			return false;
		}
		return true;
	}

	/// <summary>
	/// Each name is turned into a string and looked up by substring inside the server's error_code,
	/// in the order tested in OnAccountCreationFailure.
	/// </summary>
	public enum ERegisterErrorCode
	{
		None,
		API001,
		API003,
		API006,
		API011,
		API012,
		API013
	}
}
