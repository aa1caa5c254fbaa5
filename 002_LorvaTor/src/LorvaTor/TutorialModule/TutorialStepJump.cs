using System;
using System.Collections.Generic;

namespace LorvaTor.TutorialModule
{
	/// <summary>
	/// A way out of a tutorial step, taken when all its dependencies are satisfied: the step is
	/// left and the tutorial goes on from TargetStepIndex.
	/// </summary>
	[Serializable]
	public class TutorialStepJump
	{
		public List<TutorialDependency> Dependencies = new List<TutorialDependency>();
		public byte TargetStepIndex;

		public void SetUpDependencies()
		{
			foreach (TutorialDependency lDependency in Dependencies)
			{
				lDependency.Init();
			}
		}

		public void StopDependencies()
		{
			foreach (TutorialDependency lDependency in Dependencies)
			{
				lDependency.Cease();
			}
		}

		public void Update()
		{
			if (Dependencies.Count > 0 && Dependencies.TrueForAll(d => d.Verify()))
			{
				Tutorial lTutorial = MonoSingleton<TutorialManager>.Instance.CurrentTutorial;
				lTutorial.QuitTutorial();
				lTutorial.StartTutorial(TargetStepIndex);
			}
		}
	}
}
