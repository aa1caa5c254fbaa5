using com.zenmerix;
using LorvaTor;
using LorvaTor.Audio;
using LorvaTor.EltaVio;
using LorvaTor.ScreenModule;
using LorvaTor.Localization;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Setup screen for a same-device match: picks content packs and skins, then creates a local game
/// and loads gameplay once the server connection reports the game start.
/// </summary>
public class PassNPlayGameScreen : BaseScreen
{
	[Header("General")]
	public CanvasGroup ButtonCanvasGroup;

	// DLC Screen Settings
	[Header("DLC")]
	public DLCSelectionDropdown DLCDropdown;
	public SkinSelectionCarousel SkinCarousel;


	// Use this for initialization
	void Start ()
	{
		// Clears any players or settings left in the shared game info before this screen adds its
		// own.
		AsmodeeManager.Instance.ServerConnection.GameInfo.Reset();
		AsmodeeManager.Instance.ServerConnection.GameStartEvent += UpdateInGameId;
		Initialize();
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();

		// The singleton may already be torn down during application shutdown, so the configuration
		// is saved only while it still exists.
		if (ApplicationManager.IsInstantiated)
		{
			(ApplicationManager.Instance as OnitamaApplicationManager).SaveGameConfiguration(false);
		}

		if (AsmodeeManager.IsInstantiated)
		{
			// Unsubscribe so a destroyed screen is not called back when a later game starts.
			AsmodeeManager.Instance.ServerConnection.GameStartEvent -= UpdateInGameId;
		}
	}

///////////////////////////
/// 	  Methods		///
/////////////////////////
	private void Initialize()
	{
		DLCDropdown.Initialize(this, OnShadowElementClicked);
		SkinCarousel.Initialize(this);
	}

	///<summary>
	/// This method will create a local game
	///</summary>
	public void CreateGame()
	{
		// Locks the buttons so a second press cannot create a second game while this one is being
		// set up.
		ButtonCanvasGroup.interactable = ButtonCanvasGroup.blocksRaycasts = false;
		ButtonCanvasGroup.alpha = 0.8f;

		// Local games doesn't have any players assigned to it, we need to create it manually
		AsmodeeManager.Instance.ServerConnection.GameInfo.CreatePlayer(null, 0, EAgentType.Human, EPlayerPresence.Absent);
		AsmodeeManager.Instance.ServerConnection.GameInfo.CreatePlayer(null, 1, EAgentType.Human, EPlayerPresence.Absent);

		// Choosing the starting player
		List<int> randomIndexList = new List<int>();
		// Builds the 1-based seat order, for two players [1, 2], then shuffles it so either may
		// start.
		for (int i = 1; i <= AsmodeeManager.Instance.ServerConnection.GameInfo.GetPlayerCount(); i++)
		{
			randomIndexList.Add(i);
		}
		randomIndexList.Shuffle();

		// Locally create an onitamagameinfo at random to setup the configuration
		(AsmodeeManager.Instance.ServerConnection.GameInfo as OnitamaGameInfo).SetupNewGameInfo(GameManager.Instance.DeckMap.GetUsedDecks(OnitamaApplicationManager.Instance.Configuration.Settings.GetDLCElementsCopy(), OnitamaApplicationManager.Instance.Configuration.Settings.UseBaseDeck), GameManager.Instance.SkinMap.GetSkinSettingsByActiveDLCs());

		// The created game fires GameStartEvent, which lands in UpdateInGameId to change scene.
		AsmodeeManager.Instance.ServerConnection.CreateGame("Single Game", randomIndexList, 0, 1500, false, 900, OnitamaApplicationManager.Instance.Configuration.Settings.GetDLCElementsCopy());
	}

	private void UpdateInGameId(GameConfigurationData aData)
	{
		(AsmodeeManager.Instance.ServerConnection.GameInfo as OnitamaGameInfo).LaunchMethod = ELaunchMethod.main;

		// The loading screen is shown before this one is hidden, so no frame shows neither screen.
		ScreenManager.Instance.ShowScreen(EScreen.LoadingScreen);
		ScreenManager.Instance.HideScreen(this, false);
		SceneManager.Instance.LoadScene(EScene.OnitamaGameplay);
	}

///////////////////////////
/// 	  Listeners		///
/////////////////////////

	///<summary>
	/// This method will be called when the Okay button is pressed
	///</summary>
	public void OnOkButtonTriggered()
	{
		AudioInterface.PlaySound("Onitama_Popup");

		CreateGame();
	}

	public void OnShadowElementClicked()
	{
		if (DLCDropdown.IsOpened)
			DLCDropdown.OnDropdownSelected();
	}
}
