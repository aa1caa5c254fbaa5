/// <summary>
/// Ids of the game's screens (ScreenMap). Count is the "no screen" value and stays last.
/// </summary>
public enum EScreen
{
	LogoScreen,
	MainMenuScreen,
	BackgroundScreen,
	LoadingScreen,
	TransitionScreen,
	GenericPopup,
	DebugScreen,
	HUDScreen,
	EndOfGameScreen,
	ResultScreen,
	NoAvailableMovesScreen,
	SettingsChatScreen,
	LoginScreen,
	RegisterPopupScreen,
	LegalScreen,
	RulesScreen,
	StoreScreen,
	LocalGameScreen,
	OnlineGameScreen,
	ServerBrowserScreen,
	ServerBrowserFilterPopupScreen,
	JoinGameScreen,
	LobbyScreen,
	MatchmakingScreen,
	ResumeGamesScreen,
	PlayerProfileScreen,
	PlayerProfilePopupScreen,
	PassNPlayGameScreen,
	LeaderboardScreen,
	Count
}
