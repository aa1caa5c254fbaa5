/*
 * Builds a horizontal, scrollable row of skin elements (the default skin first, then each entry
 * from the skin map) and keeps one element focused by tweening the scroll view to it. Initialize
 * must run first: it rebuilds the elements, snaps to the active skin without animation and
 * subscribes to a static event shared by every carousel. Scroll-rect enter and exit callbacks
 * cancel or start the snap, and Update defers the snap until a fast drag slows down. When a toggle
 * changes, the other carousels are told to refresh their toggles and refocus.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using LorvaTor;
using LorvaTor.ScreenModule;

public class SkinSelectionCarousel : MonoBehaviour
{
    //inspector
    [SerializeField] private GameObject SkinSelectionElementPrefab;
    [SerializeField] private Transform SkinElementContainer;
    [SerializeField] private GameObject LeftScrollviewElement;
    [SerializeField] private GameObject RightScrollviewElement;
    [SerializeField] private HorizontalLayoutGroup HorizontalLayout;
    [SerializeField] private ScrollRect ScrollView;

    //consts
    public const int ELEMENT_WIDTH_HEIGHT = 350;
    public const int BORDER_WIDTH = 400;
    public const int MIN_SPEED = 500;

    //privates
    private int m_SelectedPurchasableElementIndex;

    private Tween m_FocusElementTween;

    /// <summary>
    /// Set when the pointer leaves while the view is still moving faster than MIN_SPEED, so the
    /// snap waits for inertia to slow down.
    /// </summary>
    private bool m_WaitingToStartFocusTween = false;

    private List<SkinSelectionElement> m_SkinElements = new List<SkinSelectionElement>();

    /// <summary>
    /// Static, so every carousel instance receives every raise; handlers skip the carousel that
    /// raised it.
    /// </summary>
    private static Action<SkinSelectionCarousel> OnSkinSelectionChanged;

    private BaseScreen m_AttachedScreen;

    private bool m_IsInitialized = false;

    public SkinSelectionElement FocusedElement { get; private set; }

    private void Update()
    {
        if (m_WaitingToStartFocusTween)
        {
            if (Mathf.Abs(ScrollView.velocity.x) <= MIN_SPEED)
            {
                m_WaitingToStartFocusTween = false;
                FocusClosestElementWithTween();
            }
        }
    }

    public void OnDestroy()
    {
        // Only unsubscribes if Initialize subscribed it.
        if (m_IsInitialized)
            OnSkinSelectionChanged -= OnSkinSelectionChangedHandler;
    }

    public void Initialize(BaseScreen aAttachedScreen)
    {
        m_AttachedScreen = aAttachedScreen;

        InitializeScrollableList();

        // Forced so the first focus happens even though the stored index (0, the default skin)
        // might already match the active skin.
        FocusSelectedSkin(true);

        OnSkinSelectionChanged += OnSkinSelectionChangedHandler;
        m_IsInitialized = true;
    }

    private void OnSkinSelectionChangedHandler(SkinSelectionCarousel aCarousel)
    {
        if (this == aCarousel)
            return;

        foreach (SkinSelectionElement element in m_SkinElements)
        {
            element.CheckToggle();
        }
        FocusSelectedSkin();
    }

    private void FocusSelectedSkin(bool aForceSelection = false, bool aSkipAnimation = true)
    {
        var activeSkin = GameManager.Instance.SkinMap.GetSkinSettingsByActiveDLCs();
        // Refocuses only when the active skin differs from the element at the last recorded index,
        // unless forced.
        if (aForceSelection || activeSkin.Skin != m_SkinElements[m_SelectedPurchasableElementIndex].SkinSettings.Skin)
        {
            // If no element matches the active skin, Find yields null and the tween falls back to
            // the element closest to the current scroll position.
            FocusClosestElementWithTween(m_SkinElements.Find(s => s.SkinSettings.Skin == activeSkin.Skin), aSkipAnimation);
        }
    }

    private void InitializeScrollableList()
    {
        // Every child except the two edge placeholders is removed, so calling this again rebuilds
        // the row from scratch.
        List<GameObject> carouselElements = new List<GameObject>();
        foreach (Transform carouselElement in SkinElementContainer)
        {
            if (carouselElement.gameObject != LeftScrollviewElement && carouselElement.gameObject != RightScrollviewElement)
            {
                carouselElements.Add(carouselElement.gameObject);
            }
        }

        foreach (GameObject g in carouselElements)
        {
            Destroy(g);
        }

        m_SkinElements.Clear();

        List<DLCSkinSettings> dlcSkinSettings = new List<DLCSkinSettings>(GameManager.Instance.SkinMap.SkinSettings);
        // The default skin always occupies index 0.
        dlcSkinSettings.Insert(0, GameManager.Instance.SkinMap.DefaultSettings);
        Debug.Log("Default settings dlc store id: " + GameManager.Instance.SkinMap.DefaultSettings.StoreID);
        int elementCount = dlcSkinSettings.Count;

        // With 3 elements and spacing 50: 400 + 4*350 + 4*50 = 2000 units; the spacing is
        // truncated to an int.
        float totalWidth = BORDER_WIDTH + (elementCount + 1) * ELEMENT_WIDTH_HEIGHT + (elementCount + 1) * (int)HorizontalLayout.spacing;
        // Normalized scroll positions are spread evenly from 0 to 1, so 3 elements get 0, 0.5 and
        // 1; a single element gets 0.
        float elementIntervals = elementCount <= 1 ? 0 : 1f/(elementCount-1);
        float elementsToTotalRatio = ELEMENT_WIDTH_HEIGHT/totalWidth;

        for (int i = 0; i < dlcSkinSettings.Count; i++)
        {
            SkinSelectionElement element = Instantiate(SkinSelectionElementPrefab).GetComponent<SkinSelectionElement>();
            element.transform.SetParent(SkinElementContainer, false);

            RectTransform rectTrans = (RectTransform) element.transform;
            rectTrans.anchoredPosition3D = new Vector3(rectTrans.anchoredPosition3D.x, rectTrans.anchoredPosition3D.y, 0);
            rectTrans.localScale = Vector3.one;

            // Element i is in focus when horizontalNormalizedPosition equals i * interval; with
            // the numbers above, element 1 sits at 0.5 and is visible from 0.325 to 0.675
            // (±350/2000).
            float focusedPosition = elementIntervals * i;
            float visibilityMin = focusedPosition - elementsToTotalRatio;
            float visibilityMax = focusedPosition + elementsToTotalRatio;
            var visibilityBoundaries = new Vector2(visibilityMin, visibilityMax);
            element.Initialize(dlcSkinSettings[i], focusedPosition, visibilityBoundaries, m_AttachedScreen, OnDLCElementToggleChanged);
            m_SkinElements.Add(element);
        }

        // Keeps the placeholders at both ends of the layout after new children are appended.
        LeftScrollviewElement.transform.SetAsFirstSibling();
        RightScrollviewElement.transform.SetAsLastSibling();
    }

    public void FocusElement(SkinSelectionElement aElementToFocus)
    {
        if (FocusedElement != null)
            FocusedElement.UnfocusElement();

        FocusedElement = aElementToFocus;
        FocusedElement.FocusElement();
        m_SelectedPurchasableElementIndex = m_SkinElements.IndexOf(aElementToFocus);
    }

    private void FocusClosestElementWithTween(SkinSelectionElement aElementToFocus = null, bool aSkipAnimation = false)
    {
        SkinSelectionElement closestPurchasableElement = aElementToFocus;

        if (closestPurchasableElement == null)
        {
            float closestPositionDiff = 999999;
            foreach (SkinSelectionElement element in m_SkinElements)
            {
                float posDiff = Mathf.Abs(element.FocusedPosition - ScrollView.horizontalNormalizedPosition);
                if (posDiff < closestPositionDiff)
                {
                    closestPurchasableElement = element;
                    closestPositionDiff = posDiff;
                }
            }
        }

        // The element is highlighted immediately; the carousel records it as focused only when the
        // tween completes.
        closestPurchasableElement.FocusElement();

        // Clears leftover inertia so the ScrollRect does not keep moving while the tween drives
        // the position.
        ScrollView.velocity = Vector2.zero;

        m_FocusElementTween = DOTween.Sequence().Append(DOTween.To((float a) =>
        {
            // A duration of 0 jumps straight to the target, which is used for the initial and
            // externally triggered refocus.
            ScrollView.horizontalNormalizedPosition = a;
        }, ScrollView.horizontalNormalizedPosition, closestPurchasableElement.FocusedPosition, aSkipAnimation ? 0 : 0.5f)).AppendCallback(() =>
        {
            FocusElement(closestPurchasableElement);
        });

    }

    private void OnDLCElementToggleChanged()
    {
        // Animated refocus on the newly active skin, after which the other carousels are notified
        // and the toggles are refreshed.
        FocusSelectedSkin(false, false);
        if (OnSkinSelectionChanged != null)
        {
            OnSkinSelectionChanged(this);
        }

        foreach (SkinSelectionElement element in m_SkinElements)
        {
            element.CheckToggle();
        }
    }

    public void OnCarouselScrollViewModified(Vector2 aNewScrollViewValue)
    {
        foreach (CarouselElement element in m_SkinElements)
        {
            // Each element sizes itself from the normalized horizontal position, 0 at the left end
            // and 1 at the right.
            element.UpdateSize(aNewScrollViewValue.x);
        }
    }

    public void OnDLCSkinScrollrectEnter()
    {
        // Entering the scroll rect cancels any pending or running snap and clears the focus, so
        // the user can drag freely.
        m_WaitingToStartFocusTween = false;

        if (m_FocusElementTween != null)
        {
            m_FocusElementTween.Kill();
        }
        if (FocusedElement != null)
        {
            FocusedElement.UnfocusElement();
            FocusedElement = null;
        }

    }

    public void OnDLCSkinScrollrectExit()
    {
        if (m_FocusElementTween != null)
            m_FocusElementTween.Kill();

        // Above 500 units per second the snap is handed to Update, which starts it once the speed
        // drops to MIN_SPEED or below.
        if (Mathf.Abs(ScrollView.velocity.x) > MIN_SPEED)
        {
            //directed from pulling end need to slow down before the animation
            m_WaitingToStartFocusTween = true;
            return;
        }

        FocusClosestElementWithTween();
    }
}
