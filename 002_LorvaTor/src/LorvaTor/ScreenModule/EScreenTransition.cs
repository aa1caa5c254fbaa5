namespace LorvaTor.ScreenModule
{
	/// <summary>
	/// Transitions of the TransitionScreen; each name is also the name of its Animator parameter.
	/// </summary>
	public enum EScreenTransition
	{
		None,
		MenuScreenTransition,
		Start_LoadingDoneTransition,
		End_LoadingDoneTransition,
		Start_EndOfGameTransition,
		End_EndOfGameTransition
	}
}
