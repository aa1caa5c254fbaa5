// Stands in for the account SDK's REST endpoints, answered from the local account file (see Accounts.cs).
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json;
using AsmodeeNet.Foundation;
using AsmodeeNet.OAuth2;
using AsmodeeNet.Web;

namespace AsmodeeNet.RestApi
{
	public enum Extras
	{
		None
	}

	public enum RankingType
	{
		established
	}

	public class User
	{
		public int UserId { get; set; }
		public string LoginName { get; set; }
		/// <summary>Address of the avatar picture.</summary>
		public string Avatar { get; set; }
	}

	public class FetchRank
	{
		public int Id { get; set; }
		public string Name { get; set; }
		public int Karma { get; set; }
		public int Score { get; set; }
		public int NbGames { get; set; }
		public int Rank { get; set; }
	}

	public class FetchGameRank : FetchRank
	{
	}

	public class PaginatedResult<T>
	{
		public T[] Elements { get; set; }
	}

	public class ApiSignUpResponse
	{
	}

	/// <summary>Adds an account; a used name or e-mail is refused with the API's error code.</summary>
	public class UserSignUpEndpoint
	{
		private readonly OAuthGate m_Gate;
		private readonly Account m_Account;
		private readonly string m_Password;

		public UserSignUpEndpoint(OAuthGate aGate, NetworkParameters aParameters, string aLoginName, string aPassword, string aEmail, bool aNewsletter)
		{
			m_Gate = aGate;
			m_Account = new Account { LoginName = aLoginName, Email = aEmail };
			m_Password = aPassword;
		}

		public void Execute(Action<ApiSignUpResponse, WebError> aOnCompletion)
		{
			m_Gate.Send(false, (lAccounts, lMe) =>
			{
				if (lAccounts.FindByName(m_Account.LoginName) != null)
				{
					return new ApiResponseError { status = 422, error = "Login already used", error_code = "API013" };
				}
				if (lAccounts.All.Exists(a => string.Equals(a.Email, m_Account.Email, StringComparison.OrdinalIgnoreCase)))
				{
					return new ApiResponseError { status = 422, error = "Email already registered", error_code = "API011" };
				}
				m_Account.UserId = lAccounts.NextUserId++;
				m_Account.PasswordHash = Accounts.Hash(m_Password);
				lAccounts.All.Add(m_Account);
				lAccounts.Save();
				return new ApiSignUpResponse();
			}, aOnCompletion);
		}
	}

	/// <summary>The signed-in user, or the given user.</summary>
	public class GetUserDetailsEndpoint
	{
		private readonly OAuthGate m_Gate;
		private readonly int m_UserId;

		public GetUserDetailsEndpoint(OAuthGate aGate, NetworkParameters aParameters, Extras aExtras) : this(aGate, aParameters, 0, aExtras)
		{
		}

		public GetUserDetailsEndpoint(OAuthGate aGate, NetworkParameters aParameters, int aUserId, Extras aExtras)
		{
			m_Gate = aGate;
			m_UserId = aUserId;
		}

		public void Execute(Action<User, WebError> aOnCompletion)
		{
			m_Gate.Send(true, (lAccounts, lMe) =>
			{
				Account lAccount = Accounts.Pick(lAccounts, lMe, m_UserId);
				return lMe == null ? Accounts.NotSignedIn : lAccount == null ? Accounts.NotFound : new User { UserId = lAccount.UserId, LoginName = lAccount.LoginName, Avatar = lAccount.Avatar };
			}, aOnCompletion);
		}
	}

	public class FetchRankEndpoint
	{
		private readonly OAuthGate m_Gate;
		private readonly int m_UserId;

		public FetchRankEndpoint(OAuthGate aGate, NetworkParameters aParameters, int aUserId, string aGame = "Onitama")
		{
			m_Gate = aGate;
			m_UserId = aUserId;
		}

		public void Execute(Action<FetchRank, WebError> aOnCompletion)
		{
			m_Gate.Send(true, (lAccounts, lMe) =>
			{
				Account a = Accounts.Pick(lAccounts, lMe, m_UserId);
				return lMe == null ? Accounts.NotSignedIn : a == null ? Accounts.NotFound : new FetchRank { Id = a.UserId, Name = a.LoginName, Karma = a.Karma, Score = a.Score, NbGames = a.NbGames, Rank = lAccounts.RankOf(a) };
			}, aOnCompletion);
		}
	}

	/// <summary>One page of every account, best score first.</summary>
	public class FetchGameRankEndpoint
	{
		private readonly OAuthGate m_Gate;
		private readonly int m_Offset;
		private readonly int m_Count;

		public FetchGameRankEndpoint(OAuthGate aGate, NetworkParameters aParameters, string aGame, RankingType aRankingType, int aOffset = 0, int aCount = 20)
		{
			m_Gate = aGate;
			m_Offset = aOffset;
			m_Count = aCount;
		}

		public void Execute(Action<PaginatedResult<FetchGameRank>, WebError> aOnCompletion)
		{
			m_Gate.Send(true, (lAccounts, lMe) => lMe == null ? Accounts.NotSignedIn : new PaginatedResult<FetchGameRank>
			{
				Elements = lAccounts.All.OrderByDescending(a => a.Score).Skip(m_Offset).Take(m_Count)
					.Select(a => new FetchGameRank { Id = a.UserId, Name = a.LoginName, Karma = a.Karma, Score = a.Score, NbGames = a.NbGames, Rank = lAccounts.RankOf(a) }).ToArray()
			}, aOnCompletion);
		}
	}

	/// <summary>Replaces the signed-in account's data for a game.</summary>
	public class SetGameDataEndpoint
	{
		private readonly OAuthGate m_Gate;
		private readonly string m_Game;
		private readonly Dictionary<string, string> m_Data;

		public SetGameDataEndpoint(OAuthGate aGate, NetworkParameters aParameters, string aGame, Dictionary<string, string> aData)
		{
			m_Gate = aGate;
			m_Game = aGame;
			m_Data = new Dictionary<string, string>(aData);
		}

		public void Execute(Action<Dictionary<string, string>, WebError> aOnCompletion)
		{
			m_Gate.Send(true, (lAccounts, lMe) =>
			{
				if (lMe == null)
				{
					return Accounts.NotSignedIn;
				}
				lMe.GameData[m_Game] = m_Data;
				lAccounts.Save();
				return new Dictionary<string, string>(m_Data);
			}, aOnCompletion);
		}
	}

	/// <summary>The signed-in account's data for a game (empty when none was set), each value as a JSON string: escaped, in quotes.</summary>
	public class GetGameDataEndpoint
	{
		private readonly OAuthGate m_Gate;
		private readonly string m_Game;

		public GetGameDataEndpoint(OAuthGate aGate, NetworkParameters aParameters, string aGame)
		{
			m_Gate = aGate;
			m_Game = aGame;
		}

		public void Execute(Action<Dictionary<string, string>, WebError> aOnCompletion)
		{
			m_Gate.Send(true, (lAccounts, lMe) =>
			{
				if (lMe == null)
				{
					return Accounts.NotSignedIn;
				}
				Dictionary<string, string> lData;
				return lMe.GameData.TryGetValue(m_Game, out lData) ? lData.ToDictionary(p => p.Key, p => JsonConvert.ToString(p.Value)) : new Dictionary<string, string>();
			}, aOnCompletion);
		}
	}
}
