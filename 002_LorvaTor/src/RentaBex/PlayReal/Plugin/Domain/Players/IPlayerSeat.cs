using ProtoBuf;

namespace RentaBex.PlayReal.Plugin.Domain.Players
{
	/// <summary>
	/// A seat at a game table: played here, by a distant player or by a robot.
	/// </summary>
	[ProtoContract]
	[ProtoInclude(1, typeof(DistantPlayerSeat))]
	[ProtoInclude(2, typeof(LocalPlayerSeat))]
	[ProtoInclude(3, typeof(RobotPlayerSeat))]
	public interface IPlayerSeat
	{
	}

	[ProtoContract]
	public class DistantPlayerSeat : IPlayerSeat
	{
	}

	[ProtoContract]
	public class LocalPlayerSeat : IPlayerSeat
	{
	}

	[ProtoContract]
	public class RobotPlayerSeat : IPlayerSeat
	{
	}
}
