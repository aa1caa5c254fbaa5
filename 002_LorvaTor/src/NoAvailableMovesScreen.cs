using UnityEngine;
using LorvaTor.ScreenModule;

/// <summary>
/// Popup shown when the current player has no legal move; turned towards the top player when
/// that player is on the inverse side.
/// </summary>
public class NoAvailableMovesScreen : BaseScreen
{
	public RectTransform Content;

	public void Initialize(bool aIsInverseSide)
	{
		Content.localEulerAngles = new Vector3(0f, 0f, aIsInverseSide ? 180f : 0f);
	}
}
