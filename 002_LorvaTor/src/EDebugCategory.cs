/// <summary>
/// Debug-menu tabs, one per value.
/// </summary>
public enum EDebugCategory
{
	MainMenu,
	InGame,
	Cards,
	Settings
}
