using System.Linq;
using LorvaTor.EltaVio;
using LorvaTor.ScreenModule;
using UnityEngine.SceneManagement;

/// <summary>
/// Waiting screen of the quick match; its worker searches for or creates a game.
/// </summary>
public class MatchmakingScreen : BaseScreen
{
	public MatchmakingWorker Worker;
	// Seconds between two searches of the open games.
	public int SecondsBetweenSearches = 5;

	private void Start()
	{
		AsmodeeManager.Instance.ServerConnection.GameStartEvent += OnGameStarted;
		Worker.Initialize(SecondsBetweenSearches);
	}

	protected override void OnDestroy()
	{
		if (AsmodeeManager.IsInstantiated)
		{
			AsmodeeManager.Instance.ServerConnection.GameStartEvent -= OnGameStarted;
		}
		base.OnDestroy();
	}

	/// <summary>
	/// The game found or created starts: the gameplay scene loads behind this screen, which GameFlow hides when the
	/// game begins.
	/// </summary>
	private void OnGameStarted(GameConfigurationData aGameConfiguration)
	{
		Worker.Stop();
		OnitamaGameInfo lGameInfo = (OnitamaGameInfo)AsmodeeManager.Instance.ServerConnection.GameInfo;
		lGameInfo.SetGameInfoByData(aGameConfiguration);
		lGameInfo.ProxyPlayerLocalId = lGameInfo.CurrentPlayerLocalId = lGameInfo.GameState.Base.NextPlayers.First();
		lGameInfo.LaunchMethod = ELaunchMethod.EQuick;
		LorvaTor.ScreenModule.SceneManager.Instance.LoadScene(EScene.OnitamaGameplay, LoadSceneMode.Additive);
	}

	public override bool OnBackButtonClick()
	{
		EndMatchmaking();
		return base.OnBackButtonClick();
	}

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
