// Stands in for the network SDK's async client: its connection state, connect events and clock requests.
using System;
using AsmodeeNet.Foundation;
using ProtoBuf.Meta;

namespace com.zenmerix.async
{
	/// <summary>
	/// Connection states in the order a connection goes through them; callers compare them with &lt; and &gt;=.
	/// </summary>
	public enum ConnectionState
	{
		NotInitialized,
		Disconnected,
		CheckingClientVersion,
		Connected
	}

	/// <summary>
	/// Client of the game server, which runs in this process for the one player here; clock requests get no reply yet.
	/// </summary>
	public class AsyncConnection
	{
		public ConnectionState ConnectionState = ConnectionState.NotInitialized;

		/// <summary>
		/// The player connected as (w_w_w_id: the account's user id); null while not connected.
		/// </summary>
		public Player Player { get; private set; }

		/// <summary>
		/// Model that reads and writes the game's own data (set by the game's connection handler).
		/// </summary>
		public TypeModel GameDataModel;

		public event Action<AsyncConnectedRequest> AsyncConnectedEvent;
		public event Action<AsyncConnectionErrorRequest> AsyncConnectionErrorEvent;
		public event Action<ClocksStatusRequest> ClocksStatusEvent;

		/// <summary>
		/// Connects as the account signed in to the account service (its session stands for the sign-in token). The
		/// server answers on the next frame: Connected and AsyncConnectedEvent, or, with nobody signed in, Disconnected
		/// and AsyncConnectionErrorEvent.
		/// </summary>
		public void Connect()
		{
			ConnectionState = ConnectionState.CheckingClientVersion;
			CoreApplication.Post(() =>
			{
				if (ConnectionState != ConnectionState.CheckingClientVersion)
				{
					return;
				}
				Account lAccount = Accounts.Load().SignedIn;
				if (lAccount == null)
				{
					ConnectionState = ConnectionState.Disconnected;
					if (AsyncConnectionErrorEvent != null)
					{
						AsyncConnectionErrorEvent(new AsyncConnectionErrorRequest());
					}
					return;
				}
				ConnectionState = ConnectionState.Connected;
				Player = new Player
				{
					w_w_w_id = lAccount.UserId,
					name = lAccount.LoginName,
					karma = lAccount.Karma,
					rank_score = lAccount.Score,
					nb_games = lAccount.NbGames,
					avatar = new Avatar { image = lAccount.Avatar.Substring(lAccount.Avatar.LastIndexOf('/') + 1) }
				};
				if (AsyncConnectedEvent != null)
				{
					AsyncConnectedEvent(new AsyncConnectedRequest());
				}
			});
		}

		public void Disconnect()
		{
			ConnectionState = ConnectionState.Disconnected;
			Player = null;
		}

		/// <summary>
		/// Connects again (see Connect); returns true because a connection was started.
		/// </summary>
		public bool Reconnect()
		{
			Connect();
			return true;
		}

		/// <summary>
		/// Asks for the clocks of game aGameId. The server's answer, ClocksStatusEvent, comes with the in-process
		/// server (issue 8); until then nothing answers.
		/// </summary>
		public void GetClocksRequest(long aGameId)
		{
		}
	}
}
