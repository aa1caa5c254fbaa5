/*
 * The event travels two ways: as protobuf fields by tag, and as the text line that
 * BaseEvent.ToString builds from GetValues and the string constructor reads back, so both orders
 * must match.
 */
using ProtoBuf;

namespace RentaBex.PlayReal.Game.Domain.GameState.Events
{
	/// <summary>
	/// A player moves the pawn at (StartXPos, StartYPos) to (EndXPos, EndYPos) with the card Card.
	/// Line form: "MovePawn(PlayerLocalId,StartXPos,StartYPos,EndXPos,EndYPos,Card)".
	/// </summary>
	[ProtoContract]
	public class MovePawn : BaseEvent
	{
		/// <summary>
		/// Tags identify fields on the wire; changing one breaks reading data written with the old
		/// tag.
		/// </summary>
		[ProtoMember(1)]
		public int PlayerLocalId;
		[ProtoMember(2)]
		public int StartXPos;
		[ProtoMember(3)]
		public int StartYPos;
		[ProtoMember(4)]
		public int EndXPos;
		[ProtoMember(5)]
		public int EndYPos;
		[ProtoMember(6)]
		public string Card;

		public MovePawn()
		{
		}

		public MovePawn(int aPlayerLocalId, int aStartXPos, int aStartYPos, int aEndXPos, int aEndYPos, string aCard)
		{
			PlayerLocalId = aPlayerLocalId;
			StartXPos = aStartXPos;
			StartYPos = aStartYPos;
			EndXPos = aEndXPos;
			EndYPos = aEndYPos;
			Card = aCard;
		}

		public MovePawn(string aLine)
		{
			// A limit of 6 keeps commas in the last value, e.g. "MovePawn(1,0,4,0,3,A,B)" gives
			// Card "A,B".
			string[] lValues = ReadValues(aLine, 6);
			// int.Parse throws FormatException on a non-numeric value, so a malformed line fails
			// construction.
			PlayerLocalId = int.Parse(lValues[0]);
			StartXPos = int.Parse(lValues[1]);
			StartYPos = int.Parse(lValues[2]);
			EndXPos = int.Parse(lValues[3]);
			EndYPos = int.Parse(lValues[4]);
			Card = lValues[5];
		}

		protected override object[] GetValues()
		{
			return new object[] { PlayerLocalId, StartXPos, StartYPos, EndXPos, EndYPos, Card };
		}
	}
}
