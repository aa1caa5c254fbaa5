using ProtoBuf;

namespace RentaBex.PlayReal.Game.Domain.GameState.Events
{
	/// <summary>
	/// The turn passes to PlayerLocalId; ProxyPlayerLocalId is the player who acts for it.
	/// Line form: "PlayerChange(PlayerLocalId,ProxyPlayerLocalId)".
	/// </summary>
	[ProtoContract]
	public class PlayerChange : BaseEvent
	{
		[ProtoMember(1)]
		public int PlayerLocalId;
		[ProtoMember(2)]
		public int ProxyPlayerLocalId;

		public PlayerChange()
		{
		}

		public PlayerChange(int aPlayerLocalId, int aProxyPlayerLocalId)
		{
			PlayerLocalId = aPlayerLocalId;
			ProxyPlayerLocalId = aProxyPlayerLocalId;
		}

		public PlayerChange(string aLine)
		{
			string[] lValues = ReadValues(aLine, 2);
			PlayerLocalId = int.Parse(lValues[0]);
			ProxyPlayerLocalId = int.Parse(lValues[1]);
		}

		protected override object[] GetValues()
		{
			return new object[] { PlayerLocalId, ProxyPlayerLocalId };
		}
	}
}
