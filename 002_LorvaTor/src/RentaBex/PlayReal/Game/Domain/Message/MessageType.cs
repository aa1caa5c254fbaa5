namespace RentaBex.PlayReal.Game.Domain.Message
{
	/// <summary>
	/// Kind of a message sent to the other players of a game.
	/// </summary>
	public enum MessageType
	{
		GameState,
	}
}
