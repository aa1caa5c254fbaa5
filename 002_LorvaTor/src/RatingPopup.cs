using UnityEngine;

/// <summary>
/// "Rate the app" helper.
/// </summary>
public static class RatingPopup
{
	/// <summary>
	/// Opens the store page of this app.
	/// </summary>
	public static void OnRateNow()
	{
		Application.OpenURL("market://details?id=" + Application.identifier);
	}
}
