namespace LorvaTor.ScreenModule
{
	/// <summary>
	/// Kind of Animator parameter a transition sets.
	/// </summary>
	public enum EScreenTransitionType
	{
		Trigger,
		Bool,
		Int,
		Float
	}
}
