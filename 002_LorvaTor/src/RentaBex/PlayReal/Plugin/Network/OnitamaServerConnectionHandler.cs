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

		protected override GameInfo CreateGameInfo()
		{
			return new OnitamaGameInfo();
		}
	}
}
