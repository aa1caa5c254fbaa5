/// <summary>
/// The two sides; cards store it as an int, so the order is kept.
/// </summary>
public enum EPlayerColor
{
	Blue,
	Red
}
