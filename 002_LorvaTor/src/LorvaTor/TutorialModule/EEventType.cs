namespace LorvaTor.TutorialModule
{
	/// <summary>
	/// Game-state events a tutorial step can wait for. Members other than NoEvent are compared by
	/// name with the event class names, so they must be spelled like those classes.
	/// </summary>
	public enum EEventType
	{
		NoEvent,
		GameInitialized,
		MovePawn,
		PlayerChange
	}
}
