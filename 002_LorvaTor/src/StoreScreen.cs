/*
 * Runs the in-game store as a horizontally scrolling carousel of product cards, one of which is
 * always focused and drives the name, description, icons and buy button shown below it. Awake
 * builds a card per StoreManager product with the bundle first, subscribes to purchase results and
 * jumps to the first card. Scrolling and dragging go through the scroll-rect handlers, Update and
 * FocusClosestElementWithTween, which snap to the nearest card and then call FocusElement.
 * FocusElement logs an Amplitude event for the card being left, using the buy and confirmation
 * flags, then resets those flags for the new card. Session timing fields are updated on pause and
 * focus changes and reported once in OnDestroy.
 */
using LorvaTor;
using LorvaTor.Localization;
using LorvaTor.ScreenModule;
using LorvaTor.StoreModule;
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using com.adjust.sdk;

public class StoreScreen : BaseScreen
{
    [Header("DLC Prefabs")]
    public GameObject StoreElementPrefab;
    public GameObject BundleStoreElementPrefab;

    [Header("Scrollview")]
    public ScrollRect ScrollView;
    public Transform StoreElementsContainer;
    public GameObject LeftScrollviewElement;
    public GameObject RightScrollviewElement;
    public HorizontalLayoutGroup VerticalLayout;
    public CanvasGroup GlobalCanvasGroup;

    [Header("Text related")]
    public TextMeshProUGUI PurchasableNameTxt;
    public TextMeshProUGUI PurchasableDescriptionTxt;
    public TextMeshProUGUI PurchasableBuyButtonText;

    public TMP_FontAsset PurchasableDefaultFont;
    public TMP_FontAsset PurchasableKoreanFont;
    public TMP_FontAsset PurchasableChineseFont;

    public Localize BundleBannerText;

    [Header("Icons")]
    public GameObject SkinIcon;
    public GameObject DeckIcon;

    [Header("Other References")]
    public Button PurchasableBuyButton;
    public GameObject LoadingIcon;
    public GameObject LearnMoreButton;
    public GameObject RestoreButton;

    /// <summary>
    /// Cards in display order, filled by InitializeScrollableList; the bundle card sits at index 0.
    /// </summary>
    private List<PurchasableElement> m_PurchasableElements = new List<PurchasableElement>();
    /// <summary>
    /// Index into m_PurchasableElements of the card last passed to FocusElement; buying and
    /// purchase callbacks read the product from here.
    /// </summary>
    private int m_SelectedPurchasableElementIndex;
    private const string ALREADY_PURCHASED_KEY = "Menus/Alreadypurchased";

    /// <summary>
    /// Card size in UI units when not focused; it also sets the width of each card's focus window
    /// in normalized scroll space.
    /// </summary>
    public const int NON_FOCUSED_ELEMENT_WIDTH_HEIGHT = 380;
    public const int FOCUSED_ELEMENT_WIDTH_HEIGHT_INCREASE = 300;
    public const int BORDER_WIDTH = 400;
    /// <summary>
    /// Horizontal scroll speed below which a released drag is allowed to snap to the nearest card,
    /// compared against ScrollRect.velocity.x.
    /// </summary>
    public const int MIN_SPEED = 500;

    private Tween m_FocusElementTween;
    /// <summary>
    /// Set when a drag ends while the list is still moving fast, so Update starts the snap once it
    /// slows down.
    /// </summary>
    private bool m_WaitingToStartFocusTween;

    private string m_ShopSessionID;
    private string m_ShopEntryPoint = string.Empty;
    /// <summary>
    /// Product id name of a card to focus on entry, taken from the second InitInfo entry and
    /// compared against ProductId.ToString() in Start.
    /// </summary>
    private string m_ShopEntryPointDLCItem = "NA";
    private bool m_MadeAPurchase;
    private float m_ShopStartTime;
    private float m_ShopStartFocusTime;
    private float m_ShopTotalTime;

    private PurchasableElement m_FocusedElement;
    /// <summary>
    /// Per-focus purchase flags reported in the item-focus event when the card loses focus;
    /// FocusElement clears all three.
    /// </summary>
    private bool m_BuyButtonClicked;
    private bool m_PurchaseConfirmed;
    private bool m_FirstPartyPurchaseConfirmed;

    private PurchasableElement BundlePurchasableElement;

    protected override void Awake()
    {
        base.Awake();

        if (Application.platform == RuntimePlatform.Android)
        {
            RestoreButton.SetActive(false);
        }

        LoadingIcon.SetActive(false);

        InitializeScrollableList();

        MonoSingleton<StoreManager>.Instance.OnPurchaseProcessed += OnPurchaseProcessedHandler;
        MonoSingleton<StoreManager>.Instance.OnPurchaseProcessedFailed += OnPurchaseProcessedFailed;

        // Needs at least one product. A zero-length tween moves the scroll position straight to
        // the first card before the focus callback runs.
        FocusClosestElementWithTween(m_PurchasableElements[0], aSkipAnimation: true);

        // Track Shop
        m_ShopSessionID = AmplitudeManager.GetTimestampID(SystemInfo.deviceUniqueIdentifier, Guid.NewGuid().ToString());
        OnitamaApplicationManager.Instance.Configuration.Profile.TimesInStore += 1;
        OnitamaApplicationManager.Instance.SaveGameConfiguration(true);

        // Total session time runs from here, while active time is measured from the focus start
        // and collected in UpdateShopTime.
        m_ShopStartTime = m_ShopStartFocusTime = Time.unscaledTime;

        // If the bundle is already owned, the banner on the bundle card shows the
        // already-purchased text.
        if (BundlePurchasableElement.ProductData.Count > 0)
        {
            BundleBannerText.SetTerm(ALREADY_PURCHASED_KEY);
        }
    }

    void Start()
    {
        // m_ShopEntryPointDLCItem defaults to "NA", so this lookup always runs and changes focus
        // only when some product id's name equals the stored string.
        if (!string.IsNullOrEmpty(m_ShopEntryPointDLCItem))
        {
            PurchasableElement loElement = m_PurchasableElements.Find(p => p.ProductData.ProductId.ToString() == m_ShopEntryPointDLCItem);
            if (loElement != null)
            {
                FocusClosestElementWithTween(loElement, true);
            }
        }

        LocalizationInterface.OnLanguageChanged += OnLanguageChanged;
    }

    private void Update()
    {
        // Once the scrollview has slowed down enough, we finish the animation and focus on the closest element
        if (m_WaitingToStartFocusTween)
        {
            // Uses the absolute value so that scrolling left or right is treated the same way.
            if (Mathf.Abs(ScrollView.velocity.x) <= MIN_SPEED)
            {
                m_WaitingToStartFocusTween = false;
                FocusClosestElementWithTween();
            }
        }
    }

    private void OnApplicationPause(bool aPause)
    {
        UpdateShopTime(!aPause);
    }

    private void OnApplicationFocus(bool aFocus)
    {
        UpdateShopTime(aFocus);
    }

    /// <summary>
    /// Adds up active time in segments. For example, gaining focus at 10 s and losing it at 25 s
    /// adds 15 s to m_ShopTotalTime.
    /// </summary>
    private void UpdateShopTime(bool aFocus)
    {
        if (aFocus)
        {
            m_ShopStartFocusTime = Time.unscaledTime;
        }
        else
        {
            m_ShopTotalTime += Time.unscaledTime - m_ShopStartFocusTime;
        }
    }

    protected override void OnDestroy()
    {
        base.OnDestroy();

        LocalizationInterface.OnLanguageChanged -= OnLanguageChanged;

        // Unsubscribes only when the singletons still exist, because at teardown they may already
        // be gone.
        if (MonoSingleton<StoreManager>.IsInstantiated)
        {
            MonoSingleton<StoreManager>.Instance.OnPurchaseProcessed -= OnPurchaseProcessedHandler;
            MonoSingleton<StoreManager>.Instance.OnPurchaseProcessedFailed -= OnPurchaseProcessedFailed;
        }

        if (MonoSingleton<AmplitudeManager>.IsInstantiated)
        {
            Dictionary<string, object> loEventTable = new Dictionary<string, object>();
            loEventTable.Add("shop_session_id", m_ShopSessionID);

            loEventTable.Add("did_purchase", m_MadeAPurchase ? "true" : "false");
            loEventTable.Add("time_delta_startstop_sec", Time.unscaledTime - m_ShopStartTime);
            // Adds the segment still running since the last focus gain to the time already
            // collected, to get active seconds.
            loEventTable.Add("time_active_sec", m_ShopTotalTime + (Time.unscaledTime - m_ShopStartFocusTime));

            MonoSingleton<AmplitudeManager>.Instance.LogEvent(EAmplitudeEvent.SHOP_STOP, loEventTable);
        }
    }

    /// <summary>
    /// Expects a List&lt;string&gt;, where index 0 is the entry point and index 1 is the product id
    /// name of the card to open on. Missing entries keep the default values, which are then logged
    /// in the SHOP_START event.
    /// </summary>
    public override void InitInfo(object aInitInfo = null)
    {
        if (aInitInfo != null)
        {
            List<string> loInitData = aInitInfo as List<string>;
            if (loInitData.Count > 0)
            {
                m_ShopEntryPoint = loInitData[0];
            }
            if(loInitData.Count > 1)
            {
                m_ShopEntryPointDLCItem = loInitData[1];
            }
            
        }

        Dictionary<string, object> loShopStartEvent = new Dictionary<string, object>();
        loShopStartEvent.Add("shop_session_id", m_ShopSessionID);
        loShopStartEvent.Add("entry_point", m_ShopEntryPoint);
        loShopStartEvent.Add("item_id", m_ShopEntryPointDLCItem);

        MonoSingleton<AmplitudeManager>.Instance.LogEvent(EAmplitudeEvent.SHOP_START, loShopStartEvent);
    }

    /// <summary>
    /// Unlocks the UI that OnBuyButtonTriggered locked, sets the flags and re-focuses the selected
    /// card. FocusElement then logs the item-focus event with these flags and refreshes the button.
    /// </summary>
    private void OnPurchaseProcessedFailed(StoreProductData obj)
    {
        PurchasableBuyButtonText.gameObject.SetActive(true);
        PurchasableBuyButton.interactable = true;
        GlobalCanvasGroup.interactable = true;
        ScrollView.enabled = true;
        m_BuyButtonClicked = true;
        m_PurchaseConfirmed = true;
        m_FirstPartyPurchaseConfirmed = false;
        FocusElement(m_PurchasableElements[m_SelectedPurchasableElementIndex]);
    }

    /// <summary>
    /// Records the purchase, refreshes the bundle banner and sends Adjust events. The buy button is
    /// refreshed only when the processed product is the one currently selected, matched with ==.
    /// </summary>
    private void OnPurchaseProcessedHandler(StoreProductData aProductDataProcessed)
    {
        PurchasableBuyButtonText.gameObject.SetActive(true);
        GlobalCanvasGroup.interactable = true;
        ScrollView.enabled = true;
        m_MadeAPurchase = true;
        m_BuyButtonClicked = true;
        m_PurchaseConfirmed = true;
        m_FirstPartyPurchaseConfirmed = true;

        if (BundlePurchasableElement.ProductData.Count > 0)
        {
            BundleBannerText.SetTerm(ALREADY_PURCHASED_KEY);
        }

        TrackAdjust(aProductDataProcessed.ProductId);

        if (m_PurchasableElements[m_SelectedPurchasableElementIndex].ProductData == aProductDataProcessed)
        {
            FocusElement(m_PurchasableElements[m_SelectedPurchasableElementIndex]);
        }
    }

    /// <summary>
    /// Rebuilds the cards from StoreManager.ProductData and keeps the left and right spacer
    /// children. Each card gets a normalized scroll position and a focus window. For example, with
    /// 4 products and a spacing of 20: the total size is 400 + 5·380 + 5·20 = 2400, the step is
    /// 1/3, and the window half-width is 380/2400 ≈ 0.158, so the card at index 2 sits at 0.667
    /// with a window of about (0.508, 0.825).
    /// </summary>
    private void InitializeScrollableList()
    {
        //Destroy any children
        List<GameObject> loChildrenToDestroy = new List<GameObject>();

        // Collects the children first and destroys them after the loop, so the transform children
        // are not changed while being enumerated.
        foreach (Transform loTransform in StoreElementsContainer)
        {
            if (loTransform.gameObject != LeftScrollviewElement && loTransform.gameObject != RightScrollviewElement)
            {
                loChildrenToDestroy.Add(loTransform.gameObject);
            }
        }

        foreach (GameObject loGameObject in loChildrenToDestroy)
        {
            Destroy(loGameObject);
        }

        m_PurchasableElements.Clear();

        // Start creating elements
        float loTotalSize = BORDER_WIDTH + ((MonoSingleton<StoreManager>.Instance.ProductData.Length + 1) * NON_FOCUSED_ELEMENT_WIDTH_HEIGHT) +
                            (MonoSingleton<StoreManager>.Instance.ProductData.Length + 1) * (int)VerticalLayout.spacing;
        // With zero or one product the step is 0, so every card sits at position 0 and there is no
        // division by zero.
        float loNormalizedDistancePerElement = MonoSingleton<StoreManager>.Instance.ProductData.Length <= 1 ? 0 : 
                                               1.0f / (MonoSingleton<StoreManager>.Instance.ProductData.Length - 1);

        float loFocusedAreaNormalized = NON_FOCUSED_ELEMENT_WIDTH_HEIGHT / loTotalSize;

        // Keep the store's product order, except for the bundle that should be first
        List<StoreProductData> loOrderedStoreProductData = MonoSingleton<StoreManager>.Instance.ProductData.ToList();
        StoreProductData loBundleProductData = loOrderedStoreProductData.Find(pd => pd.ProductCategory == EStoreProductCategory.Bundle);
        loOrderedStoreProductData.Remove(loBundleProductData);
        loOrderedStoreProductData.Insert(0, loBundleProductData);

        for (int loProductDataIndex = 0; loProductDataIndex < loOrderedStoreProductData.Count; loProductDataIndex++)
        {
            bool loIsBundle = loOrderedStoreProductData[loProductDataIndex].ProductCategory == EStoreProductCategory.Bundle;

            PurchasableElement loPurchasableElement = Instantiate(loIsBundle ? BundleStoreElementPrefab : StoreElementPrefab).GetComponent<PurchasableElement>();
            loPurchasableElement.transform.SetParent(StoreElementsContainer, false);

            RectTransform loRectTransform = loPurchasableElement.transform as RectTransform;
            loRectTransform.anchoredPosition3D = new Vector3(loRectTransform.anchoredPosition3D.x, loRectTransform.anchoredPosition3D.y, 0);
            loRectTransform.localScale = Vector3.one;

            float loFocusedElementPosition = loNormalizedDistancePerElement * loProductDataIndex;
            float loFocusStartArea = loFocusedElementPosition - loFocusedAreaNormalized;
            float loFocusEndArea = loFocusedElementPosition + loFocusedAreaNormalized;
            Vector2 loElementFocusedArea = new Vector2(loFocusStartArea, loFocusEndArea);

            loPurchasableElement.Initialize(loOrderedStoreProductData[loProductDataIndex], loFocusedElementPosition, loElementFocusedArea);

            m_PurchasableElements.Add(loPurchasableElement);
            if(loIsBundle)
            {
                BundlePurchasableElement = loPurchasableElement;
            }
        }

        // Moves the spacers back to the ends after the new cards have been added as the last
        // children.
        LeftScrollviewElement.transform.SetAsFirstSibling();
        RightScrollviewElement.transform.SetAsLastSibling();
    }

    /// <summary>
    /// Runs as the callback at the end of a snap tween and also directly to refresh the current
    /// card. Passing the card that is already focused logs its event and clears the flags again.
    /// </summary>
    public void FocusElement(PurchasableElement aElementToFocus)
    {
        if (m_FocusedElement != null)
        {
            string loCurrencySymbol = CurrencyHelper.GetCurrencySymbol(m_FocusedElement.ProductData.CurrencyCode);

            Dictionary<string, object> loUnfocusStoreEvent = new Dictionary<string, object>();
            loUnfocusStoreEvent.Add("shop_session_id", m_ShopSessionID);
            loUnfocusStoreEvent.Add("entry_point", m_ShopEntryPoint);

            loUnfocusStoreEvent.Add("product_id", m_FocusedElement.ProductData.ProductId.ToString());
            loUnfocusStoreEvent.Add("item_currency", loCurrencySymbol);
            loUnfocusStoreEvent.Add("price", m_FocusedElement.ProductData.FloatPrice);
            loUnfocusStoreEvent.Add("quantity", 1);
            loUnfocusStoreEvent.Add("transaction_currency", loCurrencySymbol);
            loUnfocusStoreEvent.Add("revenue", m_FocusedElement.ProductData.FloatPrice * 1);

            loUnfocusStoreEvent.Add("item_view", "FALSE");
            loUnfocusStoreEvent.Add("item_purchase", m_BuyButtonClicked ? "TRUE" : "FALSE");
            loUnfocusStoreEvent.Add("item_purchase_confirmed_user", m_PurchaseConfirmed ? "TRUE" : "FALSE");
            loUnfocusStoreEvent.Add("item_purchase_confirmed_first_party", m_FirstPartyPurchaseConfirmed ? "TRUE" : "FALSE");
            // is_buyer uses the same flag as item_purchase_confirmed_first_party.
            loUnfocusStoreEvent.Add("is_buyer", m_FirstPartyPurchaseConfirmed == true ? "TRUE" : "FALSE");

            MonoSingleton<AmplitudeManager>.Instance.LogEvent(EAmplitudeEvent.SHOP_ITEMFOCUS, loUnfocusStoreEvent);

            m_FocusedElement.UnfocusElement();
        }

        bool loIsSkin = aElementToFocus.ProductData.ProductCategory == EStoreProductCategory.Deck;
        bool loIsBundle = aElementToFocus.ProductData.ProductCategory == EStoreProductCategory.Bundle;
        m_FocusedElement = aElementToFocus;
        m_FocusedElement.FocusElement();
        m_BuyButtonClicked = false;
        m_PurchaseConfirmed = false;
        m_FirstPartyPurchaseConfirmed = false;

        m_SelectedPurchasableElementIndex = m_PurchasableElements.IndexOf(aElementToFocus);

        // A card counts as owned when its own Count is above zero or when the bundle is owned.
        bool loIsAlreadyBought = aElementToFocus.ProductData.Count > 0 || BundlePurchasableElement.ProductData.Count > 0;

        if(!loIsAlreadyBought
            && loIsBundle)
        {
            // An unowned bundle still counts as bought when every other product already has a
            // count above zero.
            loIsAlreadyBought = m_PurchasableElements.All(p => p.ProductData.ProductCategory == EStoreProductCategory.Bundle || p.ProductData.Count > 0);
        }

        if(loIsAlreadyBought)
        {
            // The already-purchased text needs a font that matches the language, and the price
            // text uses the default font.
            UpdatePurchasableFontAsset();
            PurchasableBuyButtonText.text = LocalizationInterface.GetLocalizedText(ALREADY_PURCHASED_KEY);
            PurchasableBuyButton.interactable = false;
        }
        else
        {
            Debug.Log("Price is: " + aElementToFocus.ProductData.Price);
            PurchasableBuyButtonText.font = PurchasableDefaultFont;
            // The skin_fantasy product shows a sign-in label instead of a price, which matches the
            // login route taken in OnBuyButtonTriggered.
            PurchasableBuyButtonText.text = aElementToFocus.ProductData.ProductId == EStoreProductId.skin_fantasy ? LocalizationInterface.GetLocalizedText("Store/SignInPurchaseBtn") : aElementToFocus.ProductData.Price;
            PurchasableBuyButton.interactable = true;
        }

        PurchasableDescriptionTxt.text = aElementToFocus.ProductData.Description_Localized;
        PurchasableNameTxt.text = aElementToFocus.ProductData.Name_Localized;

        // loIsSkin is true for the Deck category. A bundle shows both icons, and any other card
        // shows exactly one of them.
        SkinIcon.SetActive(loIsBundle || !loIsSkin);
        DeckIcon.SetActive(loIsBundle || loIsSkin);
        LearnMoreButton.SetActive(!loIsBundle);
    }

    /// <summary>
    /// Re-applies the already-purchased text and font in the new language. When nothing is owned it
    /// only resets the font and leaves the button text as it is.
    /// </summary>
    private void OnLanguageChanged(string aNewLanguage)
    {
        bool loIsAlreadyBought = (m_FocusedElement != null && m_FocusedElement.ProductData.Count > 0) || BundlePurchasableElement.ProductData.Count > 0;

        if (loIsAlreadyBought)
        {
            UpdatePurchasableFontAsset();
            PurchasableBuyButtonText.text = LocalizationInterface.GetLocalizedText(ALREADY_PURCHASED_KEY);
            PurchasableBuyButton.interactable = false;
        }
        else
        {
            PurchasableBuyButtonText.font = PurchasableDefaultFont;
        }
    }

    private void UpdatePurchasableFontAsset()
    {

        switch (LocalizationInterface.Language)
        {
            case "Chinese":
                PurchasableBuyButtonText.font = PurchasableChineseFont;
                break;
            case "Korean":
                PurchasableBuyButtonText.font = PurchasableKoreanFont;
                break;
            default:
                PurchasableBuyButtonText.font = PurchasableDefaultFont;
                break;
        }
    }

    /// <summary>
    /// Picks the given card, or the card whose FocusedPosition is nearest the current normalized
    /// scroll position. The 999999 start value is larger than any distance in the 0–1 range, so the
    /// first card checked always wins the first comparison.
    /// </summary>
    private void FocusClosestElementWithTween(PurchasableElement aElementToFocus = null, bool aSkipAnimation = false)
    {
        PurchasableElement loClosestPurchasableElement = aElementToFocus;
        if (loClosestPurchasableElement == null)
        {
            float loClosestDistance = 999999;
            foreach (PurchasableElement loPurchasableElement in m_PurchasableElements)
            {
                float loCheckedDistance = Mathf.Abs(loPurchasableElement.FocusedPosition - ScrollView.horizontalNormalizedPosition);
                if (loCheckedDistance < loClosestDistance)
                {
                    loClosestPurchasableElement = loPurchasableElement;
                    loClosestDistance = loCheckedDistance;
                }
            }
        }

        // The card shows its focused look at once, while the screen's FocusElement, which logs
        // events and updates the texts, runs only after the scroll tween ends.
        loClosestPurchasableElement.FocusElement();
        // Zeroing the velocity stops inertia from fighting the tween that drives
        // horizontalNormalizedPosition.
        ScrollView.velocity = Vector2.zero;

        // Focus element animation
        m_FocusElementTween = DOTween.Sequence()
            .Append(DOTween.To((float a) => ScrollView.horizontalNormalizedPosition = a, ScrollView.horizontalNormalizedPosition, loClosestPurchasableElement.FocusedPosition, aSkipAnimation ? 0 : 0.5f))
            .AppendCallback(() => FocusElement(loClosestPurchasableElement));
    }

    /// <summary>
    /// Sends one Adjust event per product id. The bundle sends all three item events, and ids not
    /// listed send nothing.
    /// </summary>
    private void TrackAdjust(EStoreProductId aProductId)
    {
        switch (aProductId)
        {
            case EStoreProductId.skin_fantasy:
                Adjust.trackEvent(new AdjustEvent("ADJUST_TOKEN_SKIN_FANTASY"));
                break;
            case EStoreProductId.skin_scifi:
                Adjust.trackEvent(new AdjustEvent("ADJUST_TOKEN_SKIN_SCIFI"));
                break;
            case EStoreProductId.dlc_senseispath:
                Adjust.trackEvent(new AdjustEvent("ADJUST_TOKEN_DLC_SENSEISPATH"));
                break;
            case EStoreProductId.bundle_everything:
                Adjust.trackEvent(new AdjustEvent("ADJUST_TOKEN_SKIN_FANTASY"));
                Adjust.trackEvent(new AdjustEvent("ADJUST_TOKEN_SKIN_SCIFI"));
                Adjust.trackEvent(new AdjustEvent("ADJUST_TOKEN_DLC_SENSEISPATH"));
                break;
        }
    }
    #region EVENTS

    public override bool OnBackButtonClick()
    {
        if (m_FocusedElement != null)
        {
            m_FocusedElement.UnfocusElement();
        }

        return base.OnBackButtonClick();
    }

    /// <summary>
    /// Unfocuses and forgets the current card unless it is the bundle. Because it is set to null,
    /// FocusElement logs no item-focus event for it.
    /// </summary>
    public void OnFocusSpecialBundleElement()
    {
        if(m_FocusedElement != null && m_FocusedElement != BundlePurchasableElement)
        {
            m_FocusedElement.UnfocusElement();
            m_FocusedElement = null;
        }
        FocusClosestElementWithTween(BundlePurchasableElement);
    }

    public void OnRestorePurchaseButtonTriggered()
    {
        MonoSingleton<StoreManager>.Instance.RestorePurchases();
    }

    /// <summary>
    /// skin_fantasy opens the login screen and refreshes once it closes. Other products lock the
    /// buy button, the list and the whole canvas until one of the purchase callbacks runs, and pass
    /// the id to StoreManager.DebugBuyProduct.
    /// </summary>
    public void OnBuyButtonTriggered()
    {
        PurchasableElement loElementToBuy = m_PurchasableElements[m_SelectedPurchasableElementIndex];
        if(loElementToBuy.ProductData.ProductId == EStoreProductId.skin_fantasy)
        {
            MonoSingleton<ScreenManager>.Instance.ShowScreen(EScreen.LoginScreen, new List<string>() { "store_purchase", "pop_up" });
            StartCoroutine(OnLoginScreenClosed_Coroutine());
        }
        else
        {
            PurchasableBuyButton.interactable = false;
            PurchasableBuyButtonText.gameObject.SetActive(false);
            GlobalCanvasGroup.interactable = false;
            ScrollView.enabled = false;
            MonoSingleton<StoreManager>.Instance.DebugBuyProduct(loElementToBuy.ProductData.ProductId);
        }
        m_BuyButtonClicked = true;
        // Re-focusing the same card makes FocusElement log an event with item_purchase TRUE, then
        // reset the flags and refresh the button.
        FocusElement(m_FocusedElement);
    }

    private IEnumerator OnLoginScreenClosed_Coroutine()
    {
        // Waits one frame so that the login screen is shown before its visibility is polled.
        yield return null;
        yield return new WaitUntil(() => !MonoSingleton<ScreenManager>.Instance.IsScreenShown(EScreen.LoginScreen));
        FocusElement(m_FocusedElement);
    }

    /// <summary>
    /// Each card resizes itself from the horizontal normalized scroll value, which runs on every
    /// scroll change.
    /// </summary>
    public void OnDLCSkinScrollViewModified(Vector2 aNewScrollViewValue)
    {
        foreach (PurchasableElement loPurchasableElement in m_PurchasableElements)
        {
            loPurchasableElement.UpdateSize(aNewScrollViewValue.x);
        }
    }

    /// <summary>
    /// Starting a drag cancels any snap in progress and unfocuses the current card, so no stale
    /// focus callback fires mid-drag.
    /// </summary>
    public void OnDLCSkinScrollrectEnter()
    {
        m_WaitingToStartFocusTween = false;
        if (m_FocusElementTween != null)
        {
            m_FocusElementTween.Kill();
        }

        if (m_FocusedElement != null)
        {
            m_FocusedElement.UnfocusElement();
            m_FocusedElement = null;
        }
    }

    /// <summary>
    /// On release, either snaps now or hands off to Update, which snaps once the speed drops to
    /// MIN_SPEED or below.
    /// </summary>
    public void OnDLCSkinScrollrectExit()
    {
        if (m_FocusElementTween != null)
        {
            m_FocusElementTween.Kill();
        }

        //Wait for the scrollview to slow down (Update)
        if (Mathf.Abs(ScrollView.velocity.x) > MIN_SPEED)
        {
            m_WaitingToStartFocusTween = true;
            return;
        }
        //If the scrollview is already slow enough, do the focus tween now
        FocusClosestElementWithTween();
    }
    #endregion
}
