// Stands in for the account server's storage: accounts and the signed-in session in a JSON file under
// Application.persistentDataPath.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using AsmodeeNet.Web;
using Newtonsoft.Json;

namespace AsmodeeNet.Foundation
{
	internal class Account
	{
		public const string DefaultAvatar = "https://cdn.avatars.example/images/avatars/avatar-neutral.jpg";

		public int UserId;
		public string LoginName;
		public string PasswordHash;
		public string Email;
		public string Avatar = DefaultAvatar;
		public int Karma;
		public int Score;
		public int NbGames;
		/// <summary>Cloud game data: game name to its key/value content.</summary>
		public Dictionary<string, Dictionary<string, string>> GameData = new Dictionary<string, Dictionary<string, string>>();
	}

	/// <summary>The file's content; every change is written back at once.</summary>
	internal class Accounts
	{
		public int NextUserId = 1;
		/// <summary>0 when nobody is signed in; the session survives a restart, as a stored token would.</summary>
		public int SignedInUserId;
		public List<Account> All = new List<Account>();

		private static string FilePath
		{
			get { return Path.Combine(UnityEngine.Application.persistentDataPath ?? string.Empty, "accounts.json"); }
		}

		public static Accounts Load()
		{
			string lPath = FilePath;
			return File.Exists(lPath) ? JsonConvert.DeserializeObject<Accounts>(File.ReadAllText(lPath)) : new Accounts();
		}

		public void Save()
		{
			Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
			File.WriteAllText(FilePath, JsonConvert.SerializeObject(this, Formatting.Indented));
		}

		public Account Find(int aUserId)
		{
			return All.Find(a => a.UserId == aUserId);
		}

		public Account FindByName(string aLoginName)
		{
			return All.Find(a => string.Equals(a.LoginName, aLoginName, StringComparison.OrdinalIgnoreCase));
		}

		/// <summary>The place in the ranking: 1 + the number of accounts with a better score.</summary>
		public int RankOf(Account aAccount)
		{
			return 1 + All.Count(a => a.Score > aAccount.Score);
		}

		[JsonIgnore]
		public Account SignedIn
		{
			get { return Find(SignedInUserId); }
		}

		/// <summary>The account with aUserId, or aMe when aUserId is 0.</summary>
		public static Account Pick(Accounts aAccounts, Account aMe, int aUserId)
		{
			return aUserId == 0 ? aMe : aAccounts.Find(aUserId);
		}

		/// <summary>The error answers (typed object to mix with results in one expression).</summary>
		public static object NotFound
		{
			get { return new WebError { status = 404, error = "not found" }; }
		}

		public static object NotSignedIn
		{
			get { return new WebError { status = 401, error = "not signed in" }; }
		}

		public static string Hash(string aPassword)
		{
			using (SHA256 lSha = SHA256.Create())
			{
				return Convert.ToBase64String(lSha.ComputeHash(Encoding.UTF8.GetBytes(aPassword ?? string.Empty)));
			}
		}
	}
}
