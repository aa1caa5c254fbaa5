using ProtoBuf;

namespace RentaBex.PlayReal.Plugin.Domain.GameState
{
	/// <summary>
	/// One step of a game's history. Root of the event contracts, so a List of IEvent keeps each
	/// event's own type on the wire.
	/// </summary>
	[ProtoContract]
	[ProtoInclude(1, typeof(RentaBex.PlayReal.Game.Domain.GameState.Events.BaseEvent))]
	public interface IEvent
	{
	}
}
