/// <summary>
/// Card colour ids; cards store it as an int, so the order is kept.
/// </summary>
public enum ECardColor
{
	Blue,
	Green,
	Red
}
