/*
 * Base behaviour for UI screens run through ScreenManager. An optional on-screen back button is
 * wired to OnBackButtonClick. By default that method either runs a transition back to the last
 * screen on the stack, or shows that screen and then hides this one. Subclasses override InitInfo
 * and OnBackButtonClick. The sprite-swap helpers pass a store skin ID to every SkinSwapper under
 * the screen.
 */
using System.Linq;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using LorvaTor.Audio;

namespace LorvaTor.ScreenModule
{
    public class BaseScreen : MonoBehaviour
    {
        [HideInInspector] public EScreen ScreenEnumValue;

        [Header("Back Button")]
        public Button AndroidBackButton;
        public bool PreventBackButtonTransition = false;
        public string ScreenContext = "Menus";

        [Header("Transition")]
        public EScreenTransition BackTransition = EScreenTransition.None;

        /// <summary>
        /// Keeps the exact delegate instance that Awake registers, because a freshly built lambda
        /// would not match it in RemoveListener.
        /// </summary>
        private UnityEngine.Events.UnityAction m_OnAndroidBackButtonClick;

        #region Unity Functions

        protected virtual void Awake()
        {
            if (AndroidBackButton == null)
            {
                return;
            }

            // Wrapped in a lambda because onClick takes a void action, while OnBackButtonClick
            // returns bool.
            m_OnAndroidBackButtonClick = () => { OnBackButtonClick(); };
            AndroidBackButton.onClick.AddListener(m_OnAndroidBackButtonClick);
        }

        protected virtual void OnDestroy()
        {
            if (AndroidBackButton == null)
            {
                return;
            }

            // The listener added in Awake is the one removed.
            AndroidBackButton.onClick.RemoveListener(m_OnAndroidBackButtonClick);
        }

        #endregion

        #region My Functions

        public virtual void InitInfo(object aInitInfo = null) { }
        public virtual bool OnBackButtonClick()
        {
            AudioInterface.PlaySound("Onitama_Tap Button");

            // With a transition set, the last shown screen and this screen go to ChangeScreen with
            // BackTransition. Without one, the last screen is shown first and this screen is then
            // hidden.
            if (BackTransition != EScreenTransition.None)
            {
                ScreenManager.Instance.ChangeScreen(ScreenManager.Instance.GetLastShowedScreenFromStack(), this, BackTransition, false);
            }
            else
            {
                ScreenManager.Instance.ShowLastScreen();
                ScreenManager.Instance.HideScreen(this);
            }

            return true;
        }

        public IEnumerator TriggerSpriteSwapsCoroutine(EStoreProductId aSkinID)
        {
            // Inactive children are included (the true argument), and the list is fixed when the
            // coroutine starts. One swapper is handled per frame, which spreads the work over
            // several frames.
            List<SkinSwapper> skinSwappers = this.GetComponentsInChildren<SkinSwapper>(true).ToList();
            foreach (SkinSwapper skinSwapper in skinSwappers)
            {
                skinSwapper.TriggerSkinSwap(aSkinID);
                yield return null;
            }
        }

        public void TriggerSpriteSwaps(EStoreProductId aSkinID)
        {
            // Same as the coroutine, but every child swapper is handled within this single call.
            List<SkinSwapper> skinSwappers = this.GetComponentsInChildren<SkinSwapper>(true).ToList();
            foreach (SkinSwapper skinSwapper in skinSwappers)
            {
                skinSwapper.TriggerSkinSwap(aSkinID);
            }
        }

        #endregion
    }
}
