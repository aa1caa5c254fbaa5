using UnityEngine;

namespace LorvaTor.TutorialModule
{
	/// <summary>
	/// Owns the tutorial asset and, while it runs, its screen. StartTutorial is called when the
	/// tutorial game starts; the tutorial itself begins once that game has started and the start
	/// dependencies hold, and is then updated every frame until EndTutorial.
	/// </summary>
	public class TutorialManager : MonoSingleton<TutorialManager>
	{
		[SerializeField] private Tutorial m_Tutorial;
		[SerializeField] private TutorialScreen m_TutorialScreenPrefab;
		private TutorialScreen m_TutorialScreen;
		private bool m_IsActive;
		private bool m_StartDependenciesSet;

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

		/// <summary>
		/// True from StartTutorial to EndTutorial, also while the tutorial waits for its game.
		/// </summary>
		public bool IsTutorialActive()
		{
			return m_IsActive;
		}

		public void StartTutorial()
		{
			if (m_IsActive)
			{
				return;
			}
			m_IsActive = true;
			m_StartDependenciesSet = false;
			m_TutorialScreen = Instantiate(m_TutorialScreenPrefab);
			m_TutorialScreen.HideTutorialScreen();
		}

		public void EndTutorial()
		{
			if (!m_IsActive)
			{
				return;
			}
			m_IsActive = false;
			if (m_Tutorial.TutorialIsOngoing)
			{
				m_Tutorial.QuitTutorial();
			}
			else if (m_StartDependenciesSet)
			{
				m_Tutorial.StartTutorialDependencies.ForEach(d => d.Cease());
			}
			Destroy(m_TutorialScreen.gameObject);
			m_TutorialScreen = null;
		}

		private void Update()
		{
			if (!m_IsActive)
			{
				return;
			}
			if (m_Tutorial.TutorialIsOngoing)
			{
				m_Tutorial.OnUpdate();
				return;
			}
			// The dependencies listen to the game, so they are set up once its flow has started.
			OnitamaGame lGame = MonoSingleton<GameManager>.Instance.CurrentGame;
			if (lGame == null || lGame.GameFlow == null || !lGame.GameFlow.IsGameStarted)
			{
				return;
			}
			if (!m_StartDependenciesSet)
			{
				m_Tutorial.StartTutorialDependencies.ForEach(d => d.Init());
				m_StartDependenciesSet = true;
			}
			if (m_Tutorial.StartTutorialDependencies.TrueForAll(d => d.Verify()))
			{
				m_Tutorial.StartTutorialDependencies.ForEach(d => d.Cease());
				m_Tutorial.StartTutorial();
			}
		}
	}
}
