/// <summary>
/// AI difficulty, stored as an int in saves and settings; OnitamaGameInfo.GetAILevel names them
/// in this order.
/// </summary>
public enum EAILevel
{
	Easy,
	Medium,
	Hard
}
