/*
 * Drives a screen transition by setting an Animator parameter named after the transition value. It
 * can run one callback when layer 0 of the Animator reaches the state EndTransitionState. Only one
 * callback is pending at a time: a new transition with a callback stops the previous wait
 * coroutine and may run the older callback at once. It also toggles an input blocker and can
 * capture a camera's view into a render texture shown on ScreenSprite.
 */
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using LorvaTor.ScreenModule;

public class TransitionScreen : BaseScreen
{
    [SerializeField]
    private Animator Animator;

    [SerializeField]
    private GameObject InputBlocker;

    private Action m_CallBack;
    private Coroutine m_CheckEndAnimCoroutine;
    private EScreenTransition m_CurrentTransitionFX = EScreenTransition.None;

    public RawImage ScreenSprite;
    private RenderTexture m_Rt;

    public void Update()
    {
    }

    public void ShowBlocker()
    {
        InputBlocker.SetActive(true);
    }

    public void HideBlocker()
    {
        InputBlocker.SetActive(false);
    }

    public void TriggerTransition(EScreenTransition aTransition, EScreenTransitionType aTransitionType = EScreenTransitionType.Trigger, Action aCallback = null, object[] parameters = null)
    {
        switch (aTransitionType)
        {
            case EScreenTransitionType.Trigger:
                Animator.SetTrigger(aTransition.ToString());
                break;
            case EScreenTransitionType.Bool:
                // For Bool, Int and Float, parameters[0] must box the matching type or the cast
                // throws. With no parameters nothing is set, but a callback is still scheduled.
                if (parameters == null || parameters.Length == 0)
                {
                    break;
                }

                Animator.SetBool(aTransition.ToString(), (bool)parameters[0]);
                break;
            case EScreenTransitionType.Int:
                if (parameters == null || parameters.Length == 0)
                {
                    break;
                }

                Animator.SetInteger(aTransition.ToString(), (int)parameters[0]);
                break;
            case EScreenTransitionType.Float:
                if (parameters == null || parameters.Length == 0)
                {
                    break;
                }

                Animator.SetFloat(aTransition.ToString(), (float)parameters[0]);
                break;
        }

        if (aCallback != null)
        {
            // we are trying to trigger a transition in the midst of another => trigger callback now
            if(m_CheckEndAnimCoroutine != null)
            {
                StopCoroutine(m_CheckEndAnimCoroutine);
                // The older callback runs now only if the new transition differs. Triggering the
                // same transition again drops it and waits for the new end instead.
                if(m_CallBack != null && m_CurrentTransitionFX != aTransition)
                {
                    m_CurrentTransitionFX = aTransition;
                    m_CallBack();
                }
            }
            m_CheckEndAnimCoroutine = StartCoroutine(EndOfAnimation_Coroutine( aCallback));
            m_CallBack = aCallback;
        }

        m_CurrentTransitionFX = aTransition;
    }

    public IEnumerator EndOfAnimation_Coroutine( Action aCallback)
    {
        // Waits one frame first so the Animator can leave the end state of a previous transition
        // before it is checked.
        yield return null;

        while (!Animator.GetCurrentAnimatorStateInfo(0).IsName("EndTransitionState"))
        {
            yield return null;
        }

        // Cleared before the callback, which may start another transition with its own handle.
        m_CheckEndAnimCoroutine = null;

        if (aCallback != null)
        {
            aCallback();
        }
    }

    public void RenderScreenToSprite(Camera TargetCam)
    {
        // Hidden before rendering so the previous snapshot is not captured, and left hidden here.
        ScreenSprite.gameObject.SetActive(false);

        int currentCanvasWidth = Mathf.FloorToInt(TargetCam.pixelWidth);
        int currentCanvasHeight = Mathf.FloorToInt(TargetCam.pixelHeight);

        // The previous texture is released and destroyed, so each call holds just one render
        // texture.
        if (m_Rt != null)
        {
            m_Rt.Release();
            Destroy(m_Rt);
        }
        m_Rt = new RenderTexture(currentCanvasWidth, currentCanvasHeight, 24);

        TargetCam.targetTexture = m_Rt;
        TargetCam.Render();

        ScreenSprite.texture = m_Rt;

        // Clearing the target sends the camera back to rendering on screen.
        TargetCam.targetTexture = null;
    }

    public override bool OnBackButtonClick()
    {
        return false;
    }
}
