using System;

namespace LorvaTor.LoggerModule
{
	/// <summary>
	/// Log categories; flags, so LoggerModule.LogMaskValue can enable several at once.
	/// Default is the category of Logger.Log calls that name none.
	/// </summary>
	[Flags]
	public enum ELogType
	{
		Default = 1,
		AI = 2,
		GameInitialization = 4,
		Input = 8,
		Online = 16,
		ResultScreen = 32,
		Store = 64
	}
}
