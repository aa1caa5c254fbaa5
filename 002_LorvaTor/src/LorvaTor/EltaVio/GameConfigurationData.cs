using System;

namespace LorvaTor.EltaVio
{
	/// <summary>
	/// The game's own data stored in the server game configuration: the serialized game info,
	/// seat order, rematch flag, creation timestamp used as matchmaking priority, and decks.
	/// UsedDLCs holds EStoreProductId values.
	/// </summary>
	[Serializable]
	public class GameConfigurationData
	{
		public byte[] GameInfoData;
		public int[] PlayerOrder;
		public bool IsRematch;
		public long Priority;
		public bool UseBaseDeck;
		public int[] UsedDLCs;
	}
}
