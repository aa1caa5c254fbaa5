using System;

namespace LorvaTor.SaveModule
{
	/// <summary>
	/// Base of every object saved by SaveManager; SaveFileName is the file it is saved to.
	/// </summary>
	[Serializable]
	public class BaseSave
	{
		public string SaveFileName;
	}
}
