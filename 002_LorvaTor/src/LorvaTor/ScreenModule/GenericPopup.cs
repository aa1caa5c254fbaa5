/*
 * Shows the shared popup screen and fills it from either a named preset or a ready
 * GenericPopupData. Each info-based Show asks ScreenManager for the popup and rebinds the default
 * Yes, No, Close and Ok buttons so they run the caller's action and then Close. It then fills the
 * title, message and extra buttons through SetData, optionally shows a label image and swaps
 * button icons, and sets the canvas scaler match. Close restores the icons captured in Awake,
 * hides the label and hides the screen, so the same instance serves the next Show. Callbacks
 * written into a preset stay in PresetData between shows.
 */
using System;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using LorvaTor.Audio;
using LorvaTor.Localization;
using System.Linq;

namespace LorvaTor.ScreenModule
{
    public class GenericPopup : BaseScreen
    {
        /// <summary>
        /// Preset table searched by FindPreset; the first entry whose Preset matches is used.
        /// </summary>
        [HideInInspector]
        public List<GenericPopupPresetData> PresetData;
        public GameObject TitleSeparator;

        [Header("Text Related")]
        public TextMeshProUGUI Title;
        public TextMeshProUGUI Message;

        [Header("Buttons")]
        public Transform GenericButtonsContainer;
        public LayoutElement GenericButtonsContainerLayoutElement;
        public GameObject GenericButtonPrefab;
        [SerializeField] private Image DefaultImage;
        [SerializeField] private GameObject DefaultCloseButton;
        [SerializeField] private GameObject DefaultYesButton;
        [SerializeField] private GameObject DefaultNoButton;
        [SerializeField] private GameObject DefaultOkButton;
        [Space(5f)]
        [SerializeField] private Image DefaultCloseButtonIcon;
        [SerializeField] private Image DefaultYesButtonIcon;
        [SerializeField] private Image DefaultNoButtonIcon;
        [SerializeField] private Image DefaultOkButtonIcon;

        [Header("Subsitute Button Icons")]
        public  const string SHOPPING_CART_ICON = "Shopping_Cart_Icon";
        [SerializeField] private Sprite ShoppingCartIcon;

        /// <summary>
        /// Sprites the default icons had at Awake, put back by Close after ApplySprite may have
        /// replaced them.
        /// </summary>
        private Sprite DefaultCloseIcon;
        private Sprite DefaultYesIcon;
        private Sprite DefaultNoIcon;

        /// <summary>
        /// Set by the info-based Show overloads; when false, OnBackButtonClick swallows the back
        /// press.
        /// </summary>
        private bool m_AllowBackButton = true;

        #region Unity Functions

        protected override void Awake()
        {
            base.Awake();

            // Captured in Awake, before any Show can call ApplySprite, so these hold the prefab's
            // own icons.
            DefaultCloseIcon = DefaultCloseButtonIcon != null ? DefaultCloseButtonIcon.sprite : null;
            DefaultYesIcon = DefaultYesButtonIcon != null ? DefaultYesButtonIcon.sprite : null;
            DefaultNoIcon = DefaultNoButtonIcon != null ? DefaultNoButtonIcon.sprite : null;
        }

        #endregion

        #region My Functions

        public void SetOkayButtonCallback(Action aOnOkayCallback)
        {
            // The Button may sit on the object itself or on a child. If neither has one, the
            // method returns early and the old listeners stay.
            Button button = DefaultOkButton.GetComponent<Button>();
            if (button == null)
            {
                button = DefaultOkButton.GetComponentInChildren<Button>();
                if (button == null)
                {
                    return;
                }
            }

            // Clears listeners from the previous show, so actions from an earlier popup do not
            // fire again.
            button.onClick.RemoveAllListeners();
            button.onClick.AddListener(() =>
            {
                // A null callback is allowed; the button then only closes the popup.
                if (aOnOkayCallback != null)
                {
                    aOnOkayCallback();
                }

                Close();
            });
        }

        public void SetCloseButtonCallback(Action aOnCloseCallback)
        {
            // Same lookup and rebinding as SetOkayButtonCallback, applied to the Close button.
            Button button = DefaultCloseButton.GetComponent<Button>();
            if (button == null)
            {
                button = DefaultCloseButton.GetComponentInChildren<Button>();
                if (button == null)
                {
                    return;
                }
            }

            button.onClick.RemoveAllListeners();
            button.onClick.AddListener(() =>
            {
                if (aOnCloseCallback != null)
                {
                    aOnCloseCallback();
                }

                Close();
            });
        }

        public override bool OnBackButtonClick()
        {
            // Returns true even when blocked, so the press still counts as handled. Base
            // OnBackButtonClick is never called here, so no tap sound or stack navigation happens,
            // only Close.
            if(!m_AllowBackButton)
            {
                return true;
            }

            Close();
            return true;
        }

        public void SetYesButtonCallback(Action aOnYesButtonCallback)
        {
            // Same lookup and rebinding pattern, applied to the Yes button.
            Button button = DefaultYesButton.GetComponent<Button>();
            if (button == null)
            {
                button = DefaultYesButton.GetComponentInChildren<Button>();
                if (button == null)
                {
                    return;
                }
            }

            button.onClick.RemoveAllListeners();
            button.onClick.AddListener(() =>
            {
                if (aOnYesButtonCallback != null)
                {
                    aOnYesButtonCallback();
                }

                Close();
            });
        }

        public void SetNoButtonCallback(Action aOnNoButtonCallback)
        {
            // Same lookup and rebinding pattern, applied to the No button.
            Button button = DefaultNoButton.GetComponent<Button>();
            if (button == null)
            {
                button = DefaultNoButton.GetComponentInChildren<Button>();
                if (button == null)
                {
                    return;
                }
            }

            button.onClick.RemoveAllListeners();
            button.onClick.AddListener(() =>
            {
                if (aOnNoButtonCallback != null)
                {
                    aOnNoButtonCallback();
                }

                Close();
            });
        }

        public static void Show(GenericPopupInfo aPopupInfo)
        {
			// The as-cast yields null if the shown screen is not a GenericPopup, and every later
			// line depends on it being one.
			GenericPopup cGenericPopup = ScreenManager.Instance.ShowScreen(EScreen.GenericPopup) as GenericPopup;
            cGenericPopup.m_AllowBackButton = aPopupInfo.AllowBackButton;
            cGenericPopup.SetCloseButtonCallback(aPopupInfo.CloseButtonCallback);
            cGenericPopup.SetYesButtonCallback(aPopupInfo.YesButtonCallback);
            cGenericPopup.SetNoButtonCallback(aPopupInfo.NoButtonCallback);
            cGenericPopup.SetOkayButtonCallback(aPopupInfo.OkButtonCallback);

            // The localized game title is the fallback; a non-empty info.Title replaces it.
            string cTitleWithoutFormatting = LocalizationInterface.GetLocalizedText("Menus/GameTitle");
            if (!string.IsNullOrEmpty(aPopupInfo.Title))
            {
                cTitleWithoutFormatting = aPopupInfo.Title;
            }

            if (aPopupInfo.Label != null)
            {
                cGenericPopup.DefaultImage.gameObject.SetActive(true);
                cGenericPopup.DefaultImage.sprite = aPopupInfo.Label;
                cGenericPopup.DefaultImage.color = Color.white;
                RectTransform rectT = cGenericPopup.DefaultImage.GetComponent<RectTransform>();
                LayoutElement rectLayout = cGenericPopup.DefaultImage.GetComponent<LayoutElement>();
                // Keeps the sprite's aspect ratio at the image's current width. For example, a
                // 200x100 sprite in a 400-wide image gets preferredHeight 100 * (400 / 200) = 200.
                rectLayout.preferredHeight = aPopupInfo.Label.rect.height * (rectT.rect.width / aPopupInfo.Label.rect.width);
            }

            // Icon IDs are optional; a null or empty ID leaves the default icon in place.
            if (!string.IsNullOrEmpty(aPopupInfo.YesButtonIcon))
            {
                cGenericPopup.ApplySprite(aPopupInfo.YesButtonIcon, ref cGenericPopup.DefaultYesButtonIcon);
            }

            if (!string.IsNullOrEmpty(aPopupInfo.NoButtonIcon))
            {
                cGenericPopup.ApplySprite(aPopupInfo.NoButtonIcon, ref cGenericPopup.DefaultNoButtonIcon);
            }

            if (!string.IsNullOrEmpty(aPopupInfo.CancelButtonIcon))
            {
                cGenericPopup.ApplySprite(aPopupInfo.CancelButtonIcon, ref cGenericPopup.DefaultCloseButtonIcon);
            }

            if (!string.IsNullOrEmpty(aPopupInfo.OkButtonIcon))
            {
                cGenericPopup.ApplySprite(aPopupInfo.OkButtonIcon, ref cGenericPopup.DefaultOkButtonIcon);
            }

            // In this overload SetData runs after the icons are applied. Title and message are
            // passed through GetLocalizedText again inside SetData.
            cGenericPopup.SetData(aPopupInfo.Preset, cTitleWithoutFormatting, aPopupInfo.Message, aPopupInfo.ExtraButtonCallbacks);

            GameObject popupObject = cGenericPopup.gameObject;
            // Match mode depends on the popup camera's aspect; see MatchScreenCanvasValue.
            MatchScreenCanvasValue(ref popupObject);
        }

		/// <summary>
		/// Uses the game title plus the given preset and message, ignoring info.Title, info.Message
		/// and info.Preset.
		/// </summary>
		public static void Show(EGenericPopupPreset aPreset, string aMessage, GenericPopupInfo aPopupInfo)
		{
			GenericPopup cGenericPopup = ScreenManager.Instance.ShowScreen(EScreen.GenericPopup) as GenericPopup;
            cGenericPopup.m_AllowBackButton = aPopupInfo.AllowBackButton;
            cGenericPopup.SetCloseButtonCallback(aPopupInfo.CloseButtonCallback);
            cGenericPopup.SetYesButtonCallback(aPopupInfo.YesButtonCallback);
            cGenericPopup.SetNoButtonCallback(aPopupInfo.NoButtonCallback);
            cGenericPopup.SetOkayButtonCallback(aPopupInfo.OkButtonCallback);

            string cTitleWithoutFormatting = LocalizationInterface.GetLocalizedText("Menus/GameTitle");

            cGenericPopup.SetData(aPreset, cTitleWithoutFormatting, aMessage, aPopupInfo.ExtraButtonCallbacks);
            // The caller's info object is changed in place to record what was actually shown.
            aPopupInfo.Preset = aPreset;
            aPopupInfo.Title = cTitleWithoutFormatting;
            aPopupInfo.Message = aMessage;

            if (aPopupInfo.Label != null)
            {
                cGenericPopup.DefaultImage.gameObject.SetActive(true);
                cGenericPopup.DefaultImage.sprite = aPopupInfo.Label;
                cGenericPopup.DefaultImage.color = Color.white;
                RectTransform rectT = cGenericPopup.DefaultImage.GetComponent<RectTransform>();
                LayoutElement rectLayout = cGenericPopup.DefaultImage.GetComponent<LayoutElement>();
                rectLayout.preferredHeight = aPopupInfo.Label.rect.height * (rectT.rect.width / aPopupInfo.Label.rect.width);
            }

            if (!string.IsNullOrEmpty(aPopupInfo.YesButtonIcon))
            {
                cGenericPopup.ApplySprite(aPopupInfo.YesButtonIcon, ref cGenericPopup.DefaultYesButtonIcon);
            }

            if (!string.IsNullOrEmpty(aPopupInfo.NoButtonIcon))
            {
                cGenericPopup.ApplySprite(aPopupInfo.NoButtonIcon, ref cGenericPopup.DefaultNoButtonIcon);
            }

            if (!string.IsNullOrEmpty(aPopupInfo.CancelButtonIcon))
            {
                cGenericPopup.ApplySprite(aPopupInfo.CancelButtonIcon, ref cGenericPopup.DefaultCloseButtonIcon);
            }

            if (!string.IsNullOrEmpty(aPopupInfo.OkButtonIcon))
            {
                cGenericPopup.ApplySprite(aPopupInfo.OkButtonIcon, ref cGenericPopup.DefaultOkButtonIcon);
            }

            GameObject popupObject = cGenericPopup.gameObject;
            MatchScreenCanvasValue(ref popupObject);
        }

        /// <summary>
        /// Same as the previous overload, but with a caller-supplied title.
        /// </summary>
        public static void Show(EGenericPopupPreset aPreset, string aTitle, string aMessage, GenericPopupInfo aPopupInfo)
        {
            GenericPopup cGenericPopup = ScreenManager.Instance.ShowScreen(EScreen.GenericPopup) as GenericPopup;
            cGenericPopup.m_AllowBackButton = aPopupInfo.AllowBackButton;
            cGenericPopup.SetCloseButtonCallback(aPopupInfo.CloseButtonCallback);
            cGenericPopup.SetYesButtonCallback(aPopupInfo.YesButtonCallback);
            cGenericPopup.SetNoButtonCallback(aPopupInfo.NoButtonCallback);
            cGenericPopup.SetOkayButtonCallback(aPopupInfo.OkButtonCallback);

            cGenericPopup.SetData(aPreset, aTitle, aMessage, aPopupInfo.ExtraButtonCallbacks);
            aPopupInfo.Preset = aPreset;
            aPopupInfo.Title = aTitle;
            aPopupInfo.Message = aMessage;

            if (aPopupInfo.Label != null)
            {
                cGenericPopup.DefaultImage.gameObject.SetActive(true);
                cGenericPopup.DefaultImage.sprite = aPopupInfo.Label;
                cGenericPopup.DefaultImage.color = Color.white;
                RectTransform rectT = cGenericPopup.DefaultImage.GetComponent<RectTransform>();
                LayoutElement rectLayout = cGenericPopup.DefaultImage.GetComponent<LayoutElement>();
                rectLayout.preferredHeight = aPopupInfo.Label.rect.height * (rectT.rect.width / aPopupInfo.Label.rect.width);
            }

            if (!string.IsNullOrEmpty(aPopupInfo.YesButtonIcon))
            {
                cGenericPopup.ApplySprite(aPopupInfo.YesButtonIcon, ref cGenericPopup.DefaultYesButtonIcon);
            }

            if (!string.IsNullOrEmpty(aPopupInfo.NoButtonIcon))
            {
                cGenericPopup.ApplySprite(aPopupInfo.NoButtonIcon, ref cGenericPopup.DefaultNoButtonIcon);
            }

            if (!string.IsNullOrEmpty(aPopupInfo.CancelButtonIcon))
            {
                cGenericPopup.ApplySprite(aPopupInfo.CancelButtonIcon, ref cGenericPopup.DefaultCloseButtonIcon);
            }

            if (!string.IsNullOrEmpty(aPopupInfo.OkButtonIcon))
            {
                cGenericPopup.ApplySprite(aPopupInfo.OkButtonIcon, ref cGenericPopup.DefaultOkButtonIcon);
            }

            GameObject popupObject = cGenericPopup.gameObject;
            MatchScreenCanvasValue(ref popupObject);
        }

		/// <summary>
		/// Only fills content from aData. The default buttons' listeners and m_AllowBackButton keep
		/// whatever the last info-based Show set.
		/// </summary>
		public static void Show(GenericPopupData aData)
		{
			GenericPopup cGenericPopup = ScreenManager.Instance.ShowScreen(EScreen.GenericPopup) as GenericPopup;
			cGenericPopup.SetData(aData);

			GameObject popupObject = cGenericPopup.gameObject;
			MatchScreenCanvasValue(ref popupObject);
		}

		/// <summary>
		/// Resolves a preset, overrides its terms and button callbacks, then renders it through the
		/// other overload. The preset object itself is changed, so these values remain in
		/// PresetData for later shows of the same preset.
		/// </summary>
		public void SetData(EGenericPopupPreset aPreset, string aTitle, string aMessage, List<Action> aCallbackList = null)
        {
            GenericPopupData data = FindPreset(aPreset);
            data.TitleLocalizationTerm = aTitle;
            data.MessageLocalizationTerm = aMessage;

            if (aCallbackList != null)
            {
                for (int i = 0; i < aCallbackList.Count; i++)
                {
                    // Stops when callbacks outnumber buttons. With 2 buttons and 3 callbacks, the
                    // first two are assigned and the third is logged and dropped. With fewer
                    // callbacks, the later buttons keep whatever callback they had.
                    if (i == data.GenericButtonList.Count)
                    {
                        Debug.LogError("Generic Popup Error : Preset " + aPreset + " has " + data.GenericButtonList.Count + "button. You gave him a list of " + aCallbackList.Count + " callback. Remaining callback will be ignored");
                        break;
                    }

                    data.GenericButtonList[i].Callback = aCallbackList[i];
                }
            }

            SetData(data);
        }

        public void SetData(GenericPopupData aData)
        {
            // Both values are treated as localization terms.
            Title.text = LocalizationInterface.GetLocalizedText(aData.TitleLocalizationTerm);
            Message.text = LocalizationInterface.GetLocalizedText(aData.MessageLocalizationTerm);
            // The separator appears only when the localized title is non-empty.
            TitleSeparator.SetActive(!string.IsNullOrEmpty(Title.text));

            DefaultYesButton.SetActive(aData.UseDefaultYesButton);
            DefaultNoButton.SetActive(aData.UseDefaultNoButton);
            DefaultCloseButton.SetActive(aData.UseDefaultCloseButton);
            DefaultOkButton.SetActive(aData.UseDefaultOkayButton);
            // The height of the extra-button area comes from the data.
            GenericButtonsContainerLayoutElement.preferredHeight = aData.GenericButtonPanelHeight;

            for (int i = 0; i < aData.GenericButtonList.Count; i++)
            {
                // Declared inside the loop, so each listener lambda captures its own entry.
                GenericPopupButton buttonData = aData.GenericButtonList[i];
                // A new button is made from the prefab for each entry. It is parented with false
                // so it does not keep a world position and the container lays it out.
                GameObject buttonObject = Instantiate(GenericButtonPrefab);
                buttonObject.transform.SetParent(GenericButtonsContainer, false);
                RectTransform buttonRectT = buttonObject.GetComponent<RectTransform>();

                // The close listener is added before the callback, so when both are set Close runs
                // first.
                if (buttonData.CloseOnClick)
                {
                    buttonObject.GetComponent<Button>().onClick.AddListener(() => { Close(); });
                }

                if (buttonData.Callback != null)
                {
                    buttonObject.GetComponent<Button>().onClick.AddListener(() => { buttonData.Callback(); });
                }

                // Zero offsets and zero size make the button fill exactly the anchor box given by
                // MinAnchors and MaxAnchors.
                buttonRectT.anchorMin = buttonData.MinAnchors;
                buttonRectT.anchorMax = buttonData.MaxAnchors;
                buttonRectT.anchoredPosition3D = Vector3.zero;
                buttonRectT.sizeDelta = Vector2.zero;
                buttonRectT.localScale = Vector3.one;

                // Without a sprite, the prefab's background stays.
                if (buttonData.BackgroundImage)
                {
                    Image img = buttonObject.GetComponent<Image>();
                    img.sprite = buttonData.BackgroundImage;
                }

                buttonObject.GetComponentInChildren<TextMeshProUGUI>().text = LocalizationInterface.GetLocalizedText(buttonData.Text);
                buttonObject.gameObject.SetActive(true);
            }

            // Check for swappable sprites
            if(GameManager.Instance.CurrentGame != null)
            {
                // Applies the current game's skin to any SkinSwapper in the popup; with no current
                // game, the prefab sprites stay.
                TriggerSpriteSwaps(GameManager.Instance.CurrentGame.GameInfo.SkinSettings.StoreID);
            }
        }

        /// <summary>
        /// Linear search; on a miss it logs an error and returns null.
        /// </summary>
        private GenericPopupData FindPreset(EGenericPopupPreset aPreset)
        {
            for (int i = 0; i < PresetData.Count; i++)
            {
                if (PresetData[i].Preset != aPreset)
                {
                    continue;
                }

                return PresetData[i].PopupData;
            }

            Debug.LogError("Generic Popup Error : Preset " + aPreset + " not found");
            return null;
        }

        /// <summary>
        /// Unknown IDs fall through to the default case and leave the icon unchanged; a missing
        /// Image is skipped.
        /// </summary>
        private void ApplySprite(string aID, ref Image aIcon)
        {
            if (aIcon == null)
            {
                return;
            }

            switch (aID)
            {
                case SHOPPING_CART_ICON:
                    aIcon.sprite = ShoppingCartIcon;
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Reached from the default buttons, from extra buttons with CloseOnClick, and from the
        /// back button.
        /// </summary>
        private void Close()
        {
            // Clears the label so a later Show without a Label does not display the previous one.
            if (DefaultImage)
            {
                DefaultImage.sprite = null;
                DefaultImage.gameObject.SetActive(false);
            }

            if (DefaultCloseButtonIcon)
            {
                DefaultCloseButtonIcon.sprite = DefaultCloseIcon;
            }

            if (DefaultYesButtonIcon)
            {
                DefaultYesButtonIcon.sprite = DefaultYesIcon;
            }

            if (DefaultNoButtonIcon)
            {
                DefaultNoButtonIcon.sprite = DefaultNoIcon;
            }

			ScreenManager.Instance.HideScreen(this, false);
        }

        /// <summary>
        /// Picks the CanvasScaler match from the popup's camera: 0 (width) when the aspect is 0.5
        /// or less, else 1 (height). A 1080x2400 view (aspect 0.45) gives 0, and 1080x1920 (0.5625)
        /// gives 1. With no camera the result is 1, and with no scaler nothing is set.
        /// </summary>
        private static void MatchScreenCanvasValue(ref GameObject screenObj)
        {
            int matchWidthOrHeight = 0;
            Camera cam = screenObj.GetComponentInChildren<Camera>();
            if (cam && cam.aspect <= 0.5f) { matchWidthOrHeight = 0; } else { matchWidthOrHeight = 1; }
            CanvasScaler scaler = screenObj.GetComponentInChildren<CanvasScaler>();
            if (scaler) { scaler.matchWidthOrHeight = matchWidthOrHeight; }
        }

        #endregion
    }
}

/// <summary>
/// Options for the info-based Show overloads. These cover the default button actions, optional
/// title, message and preset, a label sprite, and icon IDs. They also hold callbacks for the
/// preset's extra buttons in order, and whether back may close the popup.
/// </summary>
public class GenericPopupInfo
{
    public Action YesButtonCallback;
    public Action NoButtonCallback;
    public Action CloseButtonCallback;
    public Action OkButtonCallback;
    public EGenericPopupPreset Preset;
    public string Title;
    public string Message;
    public Sprite Label;
    public string YesButtonIcon;
    public string NoButtonIcon;
    public string CancelButtonIcon;
    public string OkButtonIcon;
    /// <summary>
    /// Starts empty rather than null, so SetData's callback loop simply assigns nothing.
    /// </summary>
    public List<Action> ExtraButtonCallbacks = new List<Action>();
    /// <summary>
    /// Defaults to true, so the back button closes the popup unless the caller turns it off.
    /// </summary>
    public bool AllowBackButton = true;
}
