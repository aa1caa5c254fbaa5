namespace RentaBex.PlayReal.Plugin.Network
{
	/// <summary>
	/// What the handler keeps of the server session: the connected player (in a game, its seat
	/// there) and the server game being played, or null outside a server game.
	/// </summary>
	public class ServerPersistence
	{
		public com.zenmerix.Player ConnectedPlayer;
		public com.zenmerix.IGameDetails CurrentGameDetails;
	}
}
