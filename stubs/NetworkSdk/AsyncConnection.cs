// Stands in for the network SDK's async client: its connection state, connect events and clock requests.
using System;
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
	/// Client of the game server. No server answers yet: Reconnect connects at once, and clock requests get no reply.
	/// </summary>
	public class AsyncConnection
	{
		public ConnectionState ConnectionState = ConnectionState.NotInitialized;

		/// <summary>
		/// Model that reads and writes the game's own data (set by the game's connection handler).
		/// </summary>
		public TypeModel GameDataModel;

		public event Action<AsyncConnectedRequest> AsyncConnectedEvent;
		public event Action<AsyncConnectionErrorRequest> AsyncConnectionErrorEvent;
		public event Action<ClocksStatusRequest> ClocksStatusEvent;

		public void Disconnect()
		{
			ConnectionState = ConnectionState.Disconnected;
		}

		/// <summary>
		/// Connects again and raises AsyncConnectedEvent; returns true because a connection was started.
		/// </summary>
		public bool Reconnect()
		{
			ConnectionState = ConnectionState.Connected;
			if (AsyncConnectedEvent != null)
			{
				AsyncConnectedEvent(new AsyncConnectedRequest());
			}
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
