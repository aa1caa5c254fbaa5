using ProtoBuf;

namespace RentaBex.PlayReal.Plugin.Domain.Message
{
	/// <summary>
	/// Root of the message contracts sent between the players of a game.
	/// </summary>
	[ProtoContract]
	[ProtoInclude(1, typeof(RentaBex.PlayReal.Game.Domain.Message.Message))]
	public interface IMessage
	{
	}
}
