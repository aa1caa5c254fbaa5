namespace LorvaTor.EltaVio
{
	/// <summary>
	/// How a game was started; the lower-case names are the values sent to analytics.
	/// </summary>
	public enum ELaunchMethod
	{
		main,
		resume,
		rematch,
		OnlineGame,
		FriendGame,
		EQuick,
		EInvite
	}
}
