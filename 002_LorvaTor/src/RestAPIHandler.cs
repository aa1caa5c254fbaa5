/*
 * Wraps the AsmodeeNet REST endpoints the game uses: sign-up, login, user details, rank queries,
 * and saving or loading a profile as JSON under a "Content" key for the "Onitama" game. Login asks
 * for user details and, if the OAuth gate has already handed over an authenticate delegate through
 * HandleSSO, calls it with the credentials. When the details reply arrives, the handler marks
 * itself authenticated, stores the user, requests the avatar, calls the login success callback and
 * then adopts the remote profile if it was saved later than the local one. User and Avatar changes
 * are announced through events.
 */
using System;
using AsmodeeNet.Foundation;
using AsmodeeNet.OAuth2;
using AsmodeeNet.RestApi;
using AsmodeeNet.Web;
using UnityEngine;
using LorvaTor;
using LorvaTor.EltaVio;
using LorvaTor.SaveModule;
using System.Collections.Generic;
using Newtonsoft.Json;

public class RestAPIHandler
{
    private Sprite m_Avatar;
    private User m_User;
    private Action m_ConnectionSuccessCallback;
    private Action<OAuthError> m_ConnectionFailCallback;
    private Action<string, string, Action<OAuthError>> m_Authenticate;
    private Action m_OnSuccess;
    private Action m_OnAbort;
    /// <summary>
    /// Saves are written with type names embedded; reads ignore them and build the requested type
    /// directly.
    /// </summary>
    private JsonSerializerSettings m_JsonSettings = new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.All };
    private JsonSerializerSettings m_JsonReadSettings = new JsonSerializerSettings { TypeNameHandling = TypeNameHandling.None };

    /// <summary>
    /// The avatar event fires on every set, even with the same sprite.
    /// </summary>
    public Sprite Avatar
    {
        get
        {
            return m_Avatar;
        }
        private set
        {
            m_Avatar = value;
            if (OnAvatarChanged != null)
            {
                OnAvatarChanged();
            }
        }
    }

    /// <summary>
    /// The user event fires only when the new value differs, so clearing an already-null user stays
    /// silent.
    /// </summary>
    public User User
    {
        get
        {
            return m_User;
        }
        private set
        {
            if (m_User == value)
            {
                return;
            }
            m_User = value;
            if (OnUserChanged != null)
            {
                OnUserChanged();
            }
        }
    }

    public bool IsAuthenticated { get; private set; }

    public event Action OnUserChanged;
    public event Action OnAvatarChanged;

    public void Initialize()
    {
        IsAuthenticated = false;
    }

    /// <summary>
    /// The SSO handler is registered before the request so the gate can hand its delegates to
    /// HandleSSO.
    /// </summary>
    public void CreateNewAccount(string aLoginUsername, string aPassword, string aEmailAddress, bool aSubscribeToNewletter, Action aSuccessCallback = null, Action<WebError> aFailureCallback = null)
    {
        CoreApplication.Instance.OAuthGate.SetSSOHandler(HandleSSO);

        UserSignUpEndpoint endpoint = new UserSignUpEndpoint(CoreApplication.Instance.OAuthGate, CoreApplication.Instance.NetworkParameters, aLoginUsername, aPassword, aEmailAddress, aSubscribeToNewletter);
        endpoint.Execute((ApiSignUpResponse result, WebError webError) =>
        {
            if (webError != null)
            {
                if (aFailureCallback != null)
                    aFailureCallback(webError);
                return;
            }

            if (aSuccessCallback != null)
                aSuccessCallback();
        });
    }

    private void LoginEndpoint()
    {
        CoreApplication.Instance.OAuthGate.SetSSOHandler(HandleSSO);

        GetUserDetailsEndpoint endpoint = new GetUserDetailsEndpoint(CoreApplication.Instance.OAuthGate, CoreApplication.Instance.NetworkParameters, Extras.None);
        endpoint.Execute((User result, WebError webError) =>
        {
            if (webError != null)
            {
                // On error the login is only logged: no callback runs from this path, so
                // AsmodeeManager's timeout is what reports the failure.
                Debug.Log(webError.error);
                return;
            }

            IsAuthenticated = true;
            User = result;

            // The avatar arrives later through OnImageFetched, which sets Avatar and raises its
            // event.
            AsmodeeManager.Instance.ServerConnection.FetchPlayerAvatar(User.Avatar, -1, OnImageFetched);

            if (m_ConnectionSuccessCallback != null)
                m_ConnectionSuccessCallback();
            // Cleared after use so a later details reply cannot repeat the login success.
            m_ConnectionSuccessCallback = null;

            GetOnitamaProfile((OnitamaProfile profile) =>
            {
                // The remote profile wins only when it exists and its save time is strictly later
                // than the local one.
                if (profile != null && profile.LastSaveTime > OnitamaApplicationManager.Instance.Configuration.Profile.LastSaveTime)
                {
                    OnitamaApplicationManager.Instance.Configuration.Profile = profile;
                    OnitamaApplicationManager.Instance.SaveGameConfiguration(false);
                }
            });
        });
    }

    public void FetchUserInfo(int aUserID, Action<User> aSuccessCallback = null, Action<string> aFailureCallback = null)
    {
        GetUserDetailsEndpoint endpoint = new GetUserDetailsEndpoint(CoreApplication.Instance.OAuthGate, CoreApplication.Instance.NetworkParameters, aUserID, Extras.None);
        endpoint.Execute((User result, WebError webError) =>
        {
            if (webError != null)
            {
                if (aFailureCallback != null)
                    aFailureCallback(webError.error);
                return;
            }

            if (aSuccessCallback != null)
                aSuccessCallback(result);
        });
    }

    public void GetUserRankInfo(int aUserId, Action<FetchRank> aOnSuccess = null, Action<string> aOnFailed = null)
    {
        FetchRankEndpoint endpoint = new FetchRankEndpoint(CoreApplication.Instance.OAuthGate, CoreApplication.Instance.NetworkParameters, aUserId, "Onitama");
        endpoint.Execute((FetchRank aResult, WebError aWebError) =>
        {
            if (aWebError != null)
            {
                if (aOnFailed != null)
                    aOnFailed(aWebError.error);
                return;
            }

            if (aOnSuccess != null)
                aOnSuccess(aResult);
        });
    }

    /// <summary>
    /// Only the single page returned is passed on; no further pages are requested.
    /// </summary>
    public void GetRankLeaderboardInfo(Action<List<FetchGameRank>> aOnSuccess = null, Action<string> aOnFailed = null)
    {
        FetchGameRankEndpoint endpoint = new FetchGameRankEndpoint(CoreApplication.Instance.OAuthGate, CoreApplication.Instance.NetworkParameters, "Onitama", RankingType.established, 0, 20);
        List<FetchGameRank> players = new List<FetchGameRank>();
        endpoint.Execute((PaginatedResult<FetchGameRank> result, WebError webError) =>
        {
            if (webError != null)
            {
                if (aOnFailed != null)
                    aOnFailed(webError.error);
                return;
            }

            players.AddRange(result.Elements);
            if (aOnSuccess != null)
                aOnSuccess(players);
        });
    }

    public void PostOnitamaProfile(OnitamaProfile aProfile, Action aSuccessCallback = null, Action<string> aFailedCallback = null)
    {
        Post<OnitamaProfile>(aProfile, aSuccessCallback, aFailedCallback);
    }

    /// <summary>
    /// The save is serialized with type names and sent as the one "Content" entry of the game-data
    /// dictionary.
    /// </summary>
    public void Post<T>(T data, Action aSuccessCallback = null, Action<string> aFailedCallback = null) where T : BaseSave
    {
        string json = JsonConvert.SerializeObject(data, m_JsonSettings);
        Dictionary<string, string> content = new Dictionary<string, string>();
        content.Add("Content", json);

        SetGameDataEndpoint endpoint = new SetGameDataEndpoint(CoreApplication.Instance.OAuthGate, CoreApplication.Instance.NetworkParameters, "Onitama", content);
        endpoint.Execute((Dictionary<string, string> result, WebError webError) =>
        {
            if (webError != null)
            {
                if (aFailedCallback != null)
                    aFailedCallback(webError.error);
                return;
            }

            if (aSuccessCallback != null)
                aSuccessCallback();
        });
    }

    public void GetOnitamaProfile(Action<OnitamaProfile> aSuccessCallback, Action<string> aFailedCallback = null)
    {
        Get<OnitamaProfile>(aSuccessCallback, aFailedCallback);
    }

    public void Get<T>(Action<T> aSuccessCallback = null, Action<string> aFailedCallback = null) where T : BaseSave
    {
        GetGameDataEndpoint endpoint = new GetGameDataEndpoint(CoreApplication.Instance.OAuthGate, CoreApplication.Instance.NetworkParameters, "Onitama");
        endpoint.Execute((Dictionary<string, string> result, WebError webError) =>
        {
            // A reply without a "Content" key counts as a failure, and the failure callback then
            // receives null as its message.
            if (webError != null || !result.ContainsKey("Content"))
            {
                if (aFailedCallback != null)
                    aFailedCallback(webError != null ? webError.error : null);
                return;
            }

            T save = GetSaveProfileFromResponse<T>(result["Content"]);
            if (aSuccessCallback != null)
                aSuccessCallback(save);
        });
    }

    /// <summary>
    /// The content comes back as escaped JSON in a string: backslashes and the quotes outside the
    /// braces are removed before parsing, which also changes any such characters inside string values.
    /// </summary>
    private T GetSaveProfileFromResponse<T>(string aResponseTxt) where T : BaseSave
    {
        // Example: the text "{\"a\":1}" with its outer quotes becomes {"a":1} after the three
        // replacements.
        aResponseTxt = aResponseTxt.Replace("\\", string.Empty);
        aResponseTxt = aResponseTxt.Replace("\"{", "{");
        aResponseTxt = aResponseTxt.Replace("}\"", "}");

        return JsonConvert.DeserializeObject<T>(aResponseTxt, m_JsonReadSettings);
    }

    private void OnImageFetched(Sprite aSprite)
    {
        Avatar = aSprite;
    }

    /// <summary>
    /// Stores the gate's three delegates: Login uses the authenticate one, OnSSODone the success
    /// one and Abort the abort one.
    /// </summary>
    private void HandleSSO(Action<string, string, Action<OAuthError>> aAuthenticate, Action aOnSuccess, Action aOnAbort)
    {
        m_Authenticate = aAuthenticate;
        m_OnSuccess = aOnSuccess;
        m_OnAbort = aOnAbort;
    }

    public void Login(string aUsername, string aPassword, Action aSuccessCallback, Action<OAuthError> aConnectionFailCallback)
    {
        LoginEndpoint();

        // When HandleSSO has not run yet, only the details request goes out and the credentials
        // are not used.
        if (m_Authenticate != null)
            m_Authenticate(aUsername, aPassword, OnSSODone);

        m_ConnectionSuccessCallback = aSuccessCallback;
        m_ConnectionFailCallback = aConnectionFailCallback;
    }

    /// <summary>
    /// Expects HandleSSO to have run first, since the abort delegate is called without a null
    /// check.
    /// </summary>
    public void Abort()
    {
        m_OnAbort();
        IsAuthenticated = false;
        User = null;
    }

    /// <summary>
    /// The gate session is ended first, then local state is cleared, which raises OnUserChanged if
    /// a user was stored.
    /// </summary>
    public void Logout()
    {
        CoreApplication.Instance.OAuthGate.LogOut();
        IsAuthenticated = false;
        User = null;
    }

    /// <summary>
    /// Success only hands control back to the gate; the login success callback is called from the
    /// user-details reply in LoginEndpoint, not here.
    /// </summary>
    private void OnSSODone(OAuthError error)
    {
        IsAuthenticated = error == null;
        if (IsAuthenticated)
        {
            m_OnSuccess();
        }
        else
        {
            // A 401 status is logged as a bad login/password combination; any other error logs its
            // description.
            if (error.status == 401)
                Debug.Log("Bad login/password combination");
            else
                Debug.Log(error.error_description);

            if (m_ConnectionFailCallback != null)
                m_ConnectionFailCallback(error);
        }
    }
}

/// <summary>
/// Shape of a save-file reply: data holds an error flag, a status and an Onitama entry whose
/// Content is a BaseSave.
/// </summary>
[System.Serializable]
public class RestAPIResponseSaveFile
{
    public ResponseTestData data;

    [Serializable]
    public class ResponseTestData
    {
        public ResponseTestOnitama Onitama;
        public bool error;
        public string status;
    }

    [Serializable]
    public class ResponseTestOnitama
    {
        public BaseSave Content;
    }
}
