namespace LorvaTor.EltaVio
{
	/// <summary>
	/// Absent is first, so it is also the default, meaning "not reported yet".
	/// </summary>
	public enum EPlayerPresence
	{
		Absent,
		Present,
		InGame
	}
}
