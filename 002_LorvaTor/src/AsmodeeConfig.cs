using UnityEngine;

/// <summary>
/// Settings asset handed to AsmodeeManager through EltaVio when the module initializes.
/// </summary>
public class AsmodeeConfig : ScriptableObject
{
	public EEnvironmentType Environment;
	public string LeaderboardID = string.Empty;
	public string AsmodeePluginVersion = "3.0";
}
