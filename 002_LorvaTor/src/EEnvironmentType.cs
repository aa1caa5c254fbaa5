/// <summary>
/// Server environment of the account configuration.
/// </summary>
public enum EEnvironmentType
{
	Production
}
