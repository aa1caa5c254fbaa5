using System.Collections.Generic;
using ProtoBuf;

namespace RentaBex.PlayReal.Plugin.Domain.GameState
{
	/// <summary>
	/// The state shared by the players of a game: the events played so far and the turn order.
	/// </summary>
	[ProtoContract]
	public class GameStateBase
	{
		/// <summary>
		/// Null until set; GameState relies on that to skip its first dump.
		/// </summary>
		[ProtoMember(1)]
		public List<IEvent> Events;

		/// <summary>
		/// Local ids of the players, the one to play first.
		/// </summary>
		[ProtoMember(2)]
		public List<int> NextPlayers = new List<int>();

		/// <summary>
		/// Called after deserialization: an empty list is not on the wire, so it comes back null.
		/// </summary>
		public void CheckGameState()
		{
			if (Events == null)
			{
				Events = new List<IEvent>();
			}
			if (NextPlayers == null)
			{
				NextPlayers = new List<int>();
			}
		}
	}
}
