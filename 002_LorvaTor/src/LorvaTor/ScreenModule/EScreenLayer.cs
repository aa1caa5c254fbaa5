namespace LorvaTor.ScreenModule
{
	/// <summary>
	/// Screen layers from back to front; a layer's index is its camera depth. Count stays last.
	/// </summary>
	public enum EScreenLayer
	{
		Background,
		HUD,
		Menu,
		Popup,
		Overlay,
		Count
	}
}
