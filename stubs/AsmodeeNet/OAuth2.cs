// Stands in for the account SDK's sign-in gate: requests that need a signed-in user wait for the game's
// sign-in handler, which checks name and password against the local account file.
using System;
using System.Collections.Generic;
using AsmodeeNet.Foundation;
using AsmodeeNet.Web;

namespace AsmodeeNet.OAuth2
{
	public class OAuthError
	{
		public int status;
		public string error;
		public string error_description;
	}

	public class OAuthGate
	{
		private Action<Action<string, string, Action<OAuthError>>, Action, Action> m_SSOHandler;
		private readonly List<Action<WebError>> m_Waiting = new List<Action<WebError>>();
		private bool m_SignInOpen;

		/// <summary>
		/// aHandler is called when a request needs a signed-in user and nobody is: it gets
		/// authenticate(name, password, done), onSuccess (run the waiting requests) and onAbort.
		/// </summary>
		public void SetSSOHandler(Action<Action<string, string, Action<OAuthError>>, Action, Action> aHandler)
		{
			m_SSOHandler = aHandler;
		}

		public void LogOut()
		{
			Accounts lAccounts = Accounts.Load();
			lAccounts.SignedInUserId = 0;
			lAccounts.Save();
		}

		/// <summary>
		/// Answers on the next frame with aAnswer(accounts, signed-in account or null): a WebError
		/// result is passed as the error, anything else as the result. With aNeedsUser and nobody
		/// signed in, the request first waits for the sign-in handler.
		/// </summary>
		internal void Send<T>(bool aNeedsUser, Func<Accounts, Account, object> aAnswer, Action<T, WebError> aCallback)
		{
			Action<WebError> lRequest = aFailure =>
			{
				if (aFailure != null)
				{
					aCallback(default(T), aFailure);
					return;
				}
				Accounts lAccounts = Accounts.Load();
				object lResult = aAnswer(lAccounts, lAccounts.SignedIn);
				WebError lError = lResult as WebError;
				aCallback(lError == null ? (T)lResult : default(T), lError);
			};
			if (!aNeedsUser || Accounts.Load().SignedIn != null)
			{
				CoreApplication.Post(() => lRequest(null));
				return;
			}
			m_Waiting.Add(lRequest);
			if (m_SSOHandler == null)
			{
				FailWaiting(401, "no sign-in handler");
			}
			else if (!m_SignInOpen)
			{
				m_SignInOpen = true;
				m_SSOHandler(Authenticate, OnSignInSuccess, () => FailWaiting(401, "sign-in aborted"));
			}
		}

		/// <summary>Replies on the next frame: null when name and password match an account, else status 401.</summary>
		private void Authenticate(string aLoginName, string aPassword, Action<OAuthError> aDone)
		{
			CoreApplication.Post(() =>
			{
				Accounts lAccounts = Accounts.Load();
				Account lAccount = lAccounts.FindByName(aLoginName);
				if (lAccount == null || lAccount.PasswordHash != Accounts.Hash(aPassword))
				{
					FailWaiting(401, "invalid_grant");
					aDone(new OAuthError { status = 401, error = "invalid_grant", error_description = "Bad login/password combination" });
					return;
				}
				lAccounts.SignedInUserId = lAccount.UserId;
				lAccounts.Save();
				aDone(null);
			});
		}

		private void OnSignInSuccess()
		{
			Release(null);
		}

		/// <summary>The waiting requests run (or get aFailure) on the next frame.</summary>
		private void FailWaiting(int aStatus, string aError)
		{
			Release(new WebError { status = aStatus, error = aError });
		}

		private void Release(WebError aFailure)
		{
			m_SignInOpen = false;
			foreach (Action<WebError> lRequest in m_Waiting)
			{
				CoreApplication.Post(() => lRequest(aFailure));
			}
			m_Waiting.Clear();
		}
	}
}
