using AsmodeeNet.Foundation;
using LorvaTor.EltaVio;

namespace RentaBex.PlayReal.Plugin.Network
{
	/// <summary>
	/// The server connection handler of this game: its game info is an OnitamaGameInfo.
	/// </summary>
	public class OnitamaServerConnectionHandler : ServerConnectionHandler
	{
		public OnitamaServerConnectionHandler(NetworkParameters aNetworkParameters) : base(aNetworkParameters)
		{
		}

		/// <summary>
		/// The cards and the turn order the game started with come from its data, so that a resumed game
		/// replays its moves from the start.
		/// </summary>
		protected override void LoadGame(com.zenmerix.async.StatusReport aReport, GameConfigurationData aData)
		{
			base.LoadGame(aReport, aData);
			((OnitamaGameInfo)GameInfo).SetGameInfoByData(aData);
		}

		protected override GameInfo CreateGameInfo()
		{
			return new OnitamaGameInfo();
		}
	}
}
