using System;

namespace LorvaTor.TutorialModule
{
	/// <summary>
	/// Condition a tutorial step waits for. Init clears the satisfied flag and sets up the
	/// listening; Cease stops it.
	/// </summary>
	[Serializable]
	public abstract class TutorialDependency
	{
		protected bool mIsSatisfied;

		public void Init()
		{
			mIsSatisfied = false;
			Initialize();
		}

		protected abstract void Initialize();

		public abstract bool Verify();

		public abstract void Cease();
	}
}
