using LorvaTor.EltaVio;
using LorvaTor.ScreenModule;

/// <summary>
/// Waiting screen of the quick match; its worker searches for or creates a game.
/// </summary>
public class MatchmakingScreen : BaseScreen
{
	public MatchmakingWorker Worker;

	/// <summary>
	/// Stops the search and leaves the game it may have created.
	/// </summary>
	public void EndMatchmaking()
	{
		Worker.Stop();

		if (AsmodeeManager.Instance.ServerConnection.IsInGame())
		{
			AsmodeeManager.Instance.ServerConnection.LeaveGame();
		}
	}
}
