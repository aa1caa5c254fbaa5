/// <summary>
/// Languages of the language map; the map gives each its localization key.
/// </summary>
public enum ELanguage
{
	English,
	French,
	German,
	Spanish,
	Chinese,
	Korean
}
