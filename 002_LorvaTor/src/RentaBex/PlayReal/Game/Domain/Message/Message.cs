using ProtoBuf;
using RentaBex.PlayReal.Plugin.Domain.Message;

namespace RentaBex.PlayReal.Game.Domain.Message
{
	/// <summary>
	/// The game's message contract.
	/// </summary>
	[ProtoContract]
	public class Message : IMessage
	{
	}
}
