/// <summary>
/// Board and pawn skins of the skin map.
/// </summary>
public enum ESkin
{
	Default,
	Fantasy,
	SciFi
}
