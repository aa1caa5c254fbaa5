using System;
using UnityEngine;

namespace LorvaTor.TutorialModule
{
	/// <summary>
	/// Owns the tutorial asset and, while it runs, its screen.
	/// </summary>
	public class TutorialManager : MonoSingleton<TutorialManager>
	{
		[SerializeField] private Tutorial m_Tutorial;
		private TutorialScreen m_TutorialScreen;

		/// <summary>
		/// The tutorial asset, also when it is not running: callers read its game setup and
		/// TutorialIsOngoing.
		/// </summary>
		public Tutorial CurrentTutorial
		{
			get { return m_Tutorial; }
		}

		/// <summary>
		/// Null while no tutorial runs.
		/// </summary>
		public TutorialScreen TutorialScreen
		{
			get { return m_TutorialScreen; }
		}

		public bool IsTutorialActive()
		{
			return m_Tutorial != null && m_Tutorial.TutorialIsOngoing;
		}

		public void StartTutorial()
		{
			throw new NotImplementedException("issue 5");
		}

		public void EndTutorial()
		{
			if (!IsTutorialActive())
			{
				return;
			}
			throw new NotImplementedException("issue 5");
		}
	}
}
