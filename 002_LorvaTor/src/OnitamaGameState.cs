/// <summary>
/// Game state of this game type, created by OnitamaGameInfo; the base class handles every event
/// the game uses.
/// </summary>
public class OnitamaGameState : GameState
{
}
