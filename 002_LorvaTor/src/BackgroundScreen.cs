/*
 * A background screen that fires the "TitleIn" animator trigger on request and whose back-button
 * handler always returns false.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using LorvaTor;
using LorvaTor.ScreenModule;
using LorvaTor.EltaVio;
using com.zenmerix;

public class BackgroundScreen : BaseScreen
{

    public CanvasGroup ScreenCanvasGroup;
    public Animator Animator;
    public Canvas Canvas;
    public Camera InitCamera;
	
    public void ShowStartAnimation()
    {
        Animator.SetTrigger("TitleIn");
    }

    public override bool OnBackButtonClick()
    {
        return false;
    }

}
