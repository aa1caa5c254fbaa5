/*
 * Stops the music, then reuses the background screen or shows it if it is not open. It triggers
 * the background's "Loading" animation and renders its canvas with this screen's camera, and on
 * destroy it gives the canvas back its InitCamera.
 */
using LorvaTor;
using LorvaTor.Audio;
using LorvaTor.ScreenModule;
using UnityEngine;

public class LoadingScreen : BaseScreen
{
	public Camera Camera;

	private BackgroundScreen m_BackgroundScreen;

	public void Start()
	{
		AudioInterface.StopMusic(0f);
		m_BackgroundScreen = (MonoSingleton<ScreenManager>.Instance.GetScreen(EScreen.BackgroundScreen) as BackgroundScreen);
		if (!m_BackgroundScreen)
		{
			m_BackgroundScreen = (MonoSingleton<ScreenManager>.Instance.ShowScreen(EScreen.BackgroundScreen) as BackgroundScreen);
		}
		m_BackgroundScreen.Animator.SetTrigger("Loading");
		m_BackgroundScreen.Canvas.worldCamera = Camera;
	}

	protected override void OnDestroy()
	{
		base.OnDestroy();
		// Unity's bool conversion is false once the background screen is destroyed, so its canvas
		// is only touched while it still exists.
		if ((bool)m_BackgroundScreen)
		{
			m_BackgroundScreen.Canvas.worldCamera = m_BackgroundScreen.InitCamera;
		}
	}
}
