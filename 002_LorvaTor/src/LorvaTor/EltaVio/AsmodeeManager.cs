/*
 * Singleton that owns the game-server connection and the REST handler, and runs one login across
 * both. Login stores the credentials and callbacks, starts the REST login and a real-time timeout;
 * when REST succeeds the server connection is started, and only after both sides report done does
 * CheckConnection count the success, raise OnConnectionStatusChanged and call the success
 * callback. A REST failure or the timeout calls the failure callback instead. Success clears the
 * failure callback and failure clears the success callback, so one login reports at most one
 * outcome. Pausing the app disconnects the server and resuming reconnects it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using RentaBex.Common.Plugin.Network;
using RentaBex.PlayReal.Plugin.Network;
using AsmodeeNet.OAuth2;
using AsmodeeNet.RestApi;
using UnityEngine;
using UnityEngine.UI;
using com.zenmerix.async;
using Helpshift;
using UnityEngine.SceneManagement;
using LorvaTor.ScreenModule;
using LorvaTor.StoreModule;

namespace LorvaTor.EltaVio
{
	public class AsmodeeManager : MonoSingleton<AsmodeeManager>
	{
		public const int NB_GAMES_FOR_RANKING = 20;
        public AsmodeeConfig Config { get; private set; }

		/// <summary>
		/// Both hold whatever the latest Login call passed, empty strings included.
		/// </summary>
		public string Username { get; private set; }
		public string Password { get; private set; }

		public ServerConnectionHandler ServerConnection { get; set; }

		public RestAPIHandler RestApi { get; set; }

		public event Action<bool> OnConnectionStatusChanged;

		/// <summary>
		/// Callbacks of the login in progress; each is nulled once used or once the other outcome
		/// has been reported.
		/// </summary>
		private Action m_ConnectionSuccess;
		private Action<OAuthError> m_ConnectionFailure;
		/// <summary>
		/// Set by the REST and server replies; CheckConnection acts only when both are true.
		/// </summary>
		private bool m_RestApiConnectionDone;
		private bool m_ServerConnectionDone;

		/// <summary>
		/// Seconds, counted with WaitForSecondsRealtime, so a changed Time.timeScale does not
		/// stretch it.
		/// </summary>
		public float TimeOutDelay = 10.0f;
		/// <summary>
		/// Kept so Login and the reply handlers can stop the pending timeout.
		/// </summary>
		IEnumerator m_TimeOutCoroutine;

		public string ProjectSerializerName = string.Empty;

		public bool ProxyPlayAi = true;

		public bool AutoLogin = true;
		
		public Sprite DefaultAvatar;

		public OneSignalManager OneSignalManagerPrefab;

		/// <summary>
		/// ServerConnection and RestApi are created here, and Update, Login and the pause handler
		/// all use them, so nothing may log in before Start runs. The app then signs in
		/// automatically with empty credentials.
		/// </summary>
		void Start()
		{
			Helpshift.HelpshiftSdk.getInstance().install();

			ServerConnection = new OnitamaServerConnectionHandler(AsmodeeNet.Foundation.CoreApplication.Instance.NetworkParameters);
			RestApi = new RestAPIHandler();
			RestApi.Initialize();

			// One signal setup
			Instantiate(OneSignalManagerPrefab);

			// The connect path is sent to analytics once REST succeeds; the callback runs only on
			// full success and still checks IsLoggedIn before granting the skin.
			Login("automatic_signin", string.Empty, string.Empty, () => {
				if(AsmodeeManager.Instance.IsLoggedIn())
					StoreManager.Instance.GiveProductWithID(EStoreProductId.skin_fantasy); //retro compatibility : if a used is already login with fantasy style, he is allowed to select it
			});
		}

		void Update()
		{
			// The server connection is pumped every frame from here.
			ServerConnection.Update();
		}

		void OnApplicationPause(bool aPauseStatus)
		{
			// Input is blocked while paused, but only once the screen manager exists and is
			// initialized.
			if (ScreenManager.IsInstantiated && ScreenManager.Instance.IsInitialized)
			{
				if (aPauseStatus)
					ScreenManager.Instance.Transition.ShowBlocker();
				else
					ScreenManager.Instance.Transition.HideBlocker();
			}

			// A connection that was never started is left alone on both pause and resume.
			if (ServerConnection.ServerConnection.ConnectionState != ConnectionState.NotInitialized)
			{
				if (aPauseStatus)
				{
					// The comparisons rely on the ConnectionState declaration order: values at or
					// above CheckingClientVersion count as an active connection to drop, lower
					// ones as one to restore.
					if (ServerConnection.ServerConnection.ConnectionState >= ConnectionState.CheckingClientVersion)
						ServerConnection.ServerConnection.Disconnect();
				}
				else
				{
					if (ServerConnection.ServerConnection.ConnectionState < ConnectionState.CheckingClientVersion)
					{
						// The blocker coroutine starts only when Reconnect reports that a
						// reconnect began.
						bool reconnecting = ServerConnection.ServerConnection.Reconnect();
						if (reconnecting && ScreenManager.IsInstantiated && ScreenManager.Instance.IsInitialized)
							StartCoroutine(BlockScreenWhileReconnecting_Coroutine());
					}
				}
			}
		}

		/// <summary>
		/// Keeps the screen blocked until the server raises either a connected or a
		/// connection-error event, or the full login already holds; the handlers are then removed
		/// so later connections do not touch these locals.
		/// </summary>
		IEnumerator BlockScreenWhileReconnecting_Coroutine()
		{
			bool connectionResponseGiven = false;
			bool isAnimating = false;

			Action<AsyncConnectedRequest> OnConnectionSuccess = (AsyncConnectedRequest aRequest) => {
				connectionResponseGiven = true;
			};

			Action<AsyncConnectionErrorRequest> OnConnectionFailed = (AsyncConnectionErrorRequest aRequest) => {
				connectionResponseGiven = true;
			};

			ServerConnection.ServerConnection.AsyncConnectedEvent += OnConnectionSuccess;
			ServerConnection.ServerConnection.AsyncConnectionErrorEvent += OnConnectionFailed;

			ScreenManager.Instance.Transition.ShowBlocker();
			yield return new WaitUntil(() => {
				return !isAnimating && (connectionResponseGiven || IsLoggedIn());
			});

			ServerConnection.ServerConnection.AsyncConnectedEvent -= OnConnectionSuccess;
			ServerConnection.ServerConnection.AsyncConnectionErrorEvent -= OnConnectionFailed;
			ScreenManager.Instance.Transition.HideBlocker();
		}

		public bool IsLoggedIn()
		{
			// Logged in means both sides: the game server and the REST authentication.
			return ServerConnection.IsLoggedIn && RestApi.IsAuthenticated;
		}

		public void Login(string aConnectPath = "", string aUsername = "", string aPassword = "", Action aSuccessCallback = null, Action<OAuthError> aFailureCallback = null)
		{
			Username = aUsername;
			Password = aPassword;
			// Only used by RestApiConnectSuccess, which logs it to analytics when not empty.
			m_ConnectPath = aConnectPath;
			
			RestApi.Login(aUsername, aPassword, RestApiConnectSuccess, RestApiConnectFail);

			m_RestApiConnectionDone = false;
			m_ServerConnectionDone = false;

			m_ConnectionSuccess = aSuccessCallback;
			m_ConnectionFailure = aFailureCallback;

			// Each login starts a fresh timeout; an earlier one still running is stopped first, so
			// it cannot fail this login.
			if (m_TimeOutCoroutine != null)
				StopCoroutine(m_TimeOutCoroutine);
			m_TimeOutCoroutine = CheckTimeOut();
			StartCoroutine(m_TimeOutCoroutine);
		}

		/// <summary>
		/// Listeners get whatever IsLoggedIn gives after both disconnect calls.
		/// </summary>
		public void Logout()
		{
			ServerConnection.Disconnect();
			RestApi.Logout();
			
			if (OnConnectionStatusChanged != null)
				OnConnectionStatusChanged(IsLoggedIn());
		}

		/// <summary>
		/// After the delay the login is failed through the same path as a REST error, with status
		/// -1 and error "timeout"; this also fires when REST succeeded but the server never
		/// connected in time.
		/// </summary>
		private IEnumerator CheckTimeOut()
		{
			yield return new WaitForSecondsRealtime(TimeOutDelay);
			
			OAuthError error = new OAuthError();
			error.status = -1;
			error.error = "timeout";
			error.error_description = "Unable to connect to server.";
			
			RestApiConnectFail(error);
		}

		/// <summary>
		/// Falls back to the saved configuration's login name when none was set, and never returns
		/// null: an empty Username with a null saved name yields an empty string.
		/// </summary>
		public string GetLoginUsername()
		{
			if (string.IsNullOrEmpty(Username))
			{
				Username = OnitamaApplicationManager.Instance.Configuration.LoginParams.Username;
			}
			
            if (Username == null)
                Username = string.Empty;
            
            return Username;
		}
		
		public string GetLoginPassword()
		{
			return string.Empty;
		}

        /// <summary>
        /// Sets the asmodee config.
        /// </summary>
        /// <param name="aConfig">A config.</param>
        public void SetAsmodeeConfig(AsmodeeConfig aConfig)
        {
            Config = aConfig;
        }

        private string m_ConnectPath;

        #region LoginCallbacks

        /// <summary>
        /// Called through RestAPIHandler once the user details arrive. It starts the server
        /// connection with ServerConnectionConnect as its reply, then calls CheckConnection in case
        /// the server side is already marked done.
        /// </summary>
        private void RestApiConnectSuccess()
        {
            m_RestApiConnectionDone = true;

            ServerConnection.Connect(ServerConnectionConnect);

            CheckConnection();

			if (!string.IsNullOrEmpty(m_ConnectPath))
			{
				Dictionary<string, object> parameters = new Dictionary<string, object>();
				parameters.Add("connect_path", m_ConnectPath);
				AmplitudeManager.Instance.LogEvent(EAmplitudeEvent.CONNECT_ASMODEENET_ACCOUNT, parameters);
			}
        }

        /// <summary>
        /// Stopping the timeout here also covers the call coming from the timeout itself; the
        /// failure callback runs at most once, and the success callback is dropped so a late server
        /// reply cannot report success afterwards.
        /// </summary>
        private void RestApiConnectFail(OAuthError aError)
        {
            StopCoroutine(m_TimeOutCoroutine);

            if (m_ConnectionFailure != null)
            {
                m_ConnectionFailure(aError);
                m_ConnectionFailure = null;
            }
            m_ConnectionSuccess = null;
        }

        private void ServerConnectionConnect()
        {
            // The server connects once the REST side answered: both answered in time, so the
            // timeout must not fire a failure afterwards.
            StopCoroutine(m_TimeOutCoroutine);
            m_ServerConnectionDone = true;
            CheckConnection();
        }

        /// <summary>
        /// Both replies must be in and a success callback pending. Example: REST done, server not
        /// yet, so it returns; ServerConnectionConnect later sets the server flag and the success
        /// fires. A login started without a success callback never counts a success or raises the
        /// event.
        /// </summary>
        private void CheckConnection()
        {
            if (!m_ServerConnectionDone || !m_RestApiConnectionDone || m_ConnectionSuccess == null)
            {
                return;
            }
            
            OnitamaApplicationManager.Instance.Configuration.Settings.AuthenticateSuccessCount++;
            
            if (OnConnectionStatusChanged != null)
            {
                OnConnectionStatusChanged(IsLoggedIn());
            }

            if (m_ConnectionSuccess != null)
            {
                m_ConnectionSuccess();
                m_ConnectionSuccess = null;
            }
            m_ConnectionFailure = null;
        }

        #endregion LoginCallbacks
    }
}
