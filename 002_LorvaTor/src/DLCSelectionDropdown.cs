/*
 * Drop-down that picks which card sets are used: the base deck, the Sensei's Path expansion, or
 * both. The choice is stored in the application settings as the UseBaseDeck flag plus whether the
 * expansion is in the DLC element list. Initialize looks up the store products for the expansion
 * and the everything-bundle, and their Count decides whether the "both" entry is offered and
 * whether the expansion entry shows a shop icon. Each selection handler writes the settings, calls
 * UpdateCheckmarks to rebuild every marker from those settings, then invokes the optional
 * callback. The Show and Hide overrides animate the list open and closed.
 */
using System;
using System.Linq;
using DG.Tweening;
using LorvaTor;
using LorvaTor.ScreenModule;
using LorvaTor.StoreModule;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// DLC Selection dropdown
/// </summary>
public class DLCSelectionDropdown : DropdownComponent
{
	/// <summary>
	/// Optional; each of the three selection handlers invokes it last, and a null value means
	/// nothing is called.
	/// </summary>
	private Action m_OnElementSelectedCallback;
	/// <summary>
	/// Passed to ChangeScreen as the screen being left when the store is opened from the expansion
	/// entry.
	/// </summary>
	private BaseScreen m_CurrentScreen;
	
	[Header("Check Marks")]
	[SerializeField]
	private GameObject BaseDeckCheckMark;
	[SerializeField]
	private GameObject SeiseisPathDeckCheckMark;
	[SerializeField]
	private GameObject AllDecksCheckMark;
	[SerializeField]
	private GameObject SenseisPathShopIcon;
	
	[SerializeField]
	private GameObject AllDeckSelectionElement;

	/// <summary>
	/// Found by ProductId in Initialize; a Count above zero on either product is treated as owning
	/// the expansion.
	/// </summary>
	private StoreProductData m_DlcSenseisPathProxy;
	private StoreProductData m_HarmonyBundleProxy;
	
	public enum EDLCSelection
	{
		BaseDeck,
		SenseisPath,
		BothDecks
	}

	/// <summary>
	/// Initialize the specified expansion dropdown.
	/// </summary>
	/// <param name="aCurrentScreen">Current screen</param>
	/// <param name="aOnElementSelectedCallback">On element selected callback</param>
	public void Initialize(BaseScreen aCurrentScreen, Action aOnElementSelectedCallback = null)
	{
		m_CurrentScreen = aCurrentScreen;
		m_OnElementSelectedCallback = aOnElementSelectedCallback;

		var templateRT = (RectTransform)DropDownListTemplate.transform;
		// A top-centre pivot makes the later size tweens grow and shrink the list downward from
		// its top edge.
		templateRT.pivot = new Vector2(0.5f, 1f);
		
		m_DlcSenseisPathProxy = MonoSingleton<StoreManager>.Instance.ProductData.ToList().Find(pd => pd.ProductId == EStoreProductId.dlc_senseispath);
		m_HarmonyBundleProxy = MonoSingleton<StoreManager>.Instance.ProductData.ToList().Find(pd => pd.ProductId == EStoreProductId.bundle_everything);

		// The "both decks" entry is only shown when the expansion or the bundle has a Count above
		// zero.
		AllDeckSelectionElement.SetActive(m_DlcSenseisPathProxy.Count > 0 || m_HarmonyBundleProxy.Count > 0);

		UpdateCheckmarks();
	}

	/// <summary>
	/// Hides the drop down list.
	/// </summary>
	protected override void HideDropdownList()
	{
		DropdownArrowAnimator.SetBool("DropdownActive", false);
		ShadowContainer.GetComponent<Animator>().SetBool("ShowShadow", false);
		
		var templateRT = (RectTransform)DropDownListTemplate.transform;
		
		// With full-stretch anchors, a zero sizeDelta and a zero anchored position make the
		// template exactly fill its parent, so these tweens collapse the list back onto the
		// parent's rect.
		templateRT.anchorMin = new Vector2(0f, 0f);
		templateRT.anchorMax = new Vector2(1f, 1f);
		
		// This runs only after both tweens finish; it hides the content and returns the dropdown
		// to its initial parent, keeping its world position.
		DOTweenAnimation = DOTween.Sequence().Append(templateRT.DOSizeDelta(Vector2.zero, DropdownTime))
										 .Join(templateRT.DOAnchorPos3D(Vector3.zero, DropdownTime))
										 .AppendCallback(
											() =>
											{
												DropdownListContent.SetActive(false);
												transform.SetParent(OpponentDropdownInitParent, true);
												transform.SetAsLastSibling();
												ShadowContainer.gameObject.SetActive(false);
											});
	}

	/// <summary>
	/// Shows the drop down list.
	/// </summary>
	protected override void ShowDropdownList()
	{
		DropdownListContent.SetActive(true);
		DropdownArrowAnimator.SetBool("DropdownActive", true);
		ShadowContainer.gameObject.SetActive(true);
		ShadowContainer.GetComponent<Animator>().SetBool("ShowShadow", true);

		// The dropdown is moved under the shadow container, keeping its world position, while the
		// list is open.
		transform.SetParent(ShadowContainer.transform, true);
		
		StartCoroutine(ShowDropdownCoroutine());
	}
	
	/// <summary>
	/// Shows the dropdown coroutine.
	/// </summary>
	private IEnumerator ShowDropdownCoroutine()
	{
		// The tween starts only after this frame ends, so the content activated in
		// ShowDropdownList has had a frame of layout before its height is read.
		yield return new WaitForEndOfFrame();
		
		var templateRT = (RectTransform)DropDownListTemplate.transform;
		
		// Top-stretch anchors make sizeDelta.y an absolute height. For example, content 300 high
		// makes the template tween to 300 high while its width stays the same.
		templateRT.anchorMin = new Vector2(0f, 1f);
		templateRT.anchorMax = new Vector2(1f, 1f);
		
		DOTweenAnimation = DOTween.Sequence().Append(templateRT.DOSizeDelta(new Vector2(templateRT.sizeDelta.x, (DropdownListContent.transform as RectTransform).sizeDelta.y), DropdownTime))
										 .Join(BackgroundImage.DOColor(DefaultColor, DropdownTime))
										 .Join(BackgroundShadowImage.DOColor(DefaultColor, DropdownTime));
	}

	/// <summary>
	/// Updates all checkmarks.
	/// </summary>
	private void UpdateCheckmarks()
	{
		// Example: expansion present and UseBaseDeck true gives only AllDecksCheckMark; expansion
		// present and false gives the Sensei's Path mark if owned; expansion absent and true gives
		// BaseDeckCheckMark; absent and false shows no check mark.
		var hasDLC = OnitamaApplicationManager.Instance.Configuration.Settings.ContainsDLCElement(EStoreProductId.dlc_senseispath);

		BaseDeckCheckMark.SetActive(!hasDLC && OnitamaApplicationManager.Instance.Configuration.Settings.UseBaseDeck);
		SeiseisPathDeckCheckMark.SetActive((m_DlcSenseisPathProxy.Count > 0 || m_HarmonyBundleProxy.Count > 0) && hasDLC &&
		                                   !OnitamaApplicationManager.Instance.Configuration.Settings.UseBaseDeck);
		// The shop icon appears only when neither the expansion nor the bundle has a Count above
		// zero.
		SenseisPathShopIcon.SetActive(m_DlcSenseisPathProxy.Count == 0 && m_HarmonyBundleProxy.Count == 0);
		AllDecksCheckMark.SetActive(hasDLC && OnitamaApplicationManager.Instance.Configuration.Settings.UseBaseDeck);
	}

	/// <summary>
	/// Raised when selected base deck.
	/// </summary>
	public void OnBaseDeckSelected()
	{
		// Setting the flag and removing the expansion is the combination that UpdateCheckmarks
		// shows as base deck only.
		OnitamaApplicationManager.Instance.Configuration.Settings.UseBaseDeck = true;
		if (OnitamaApplicationManager.Instance.Configuration.Settings.ContainsDLCElement(EStoreProductId.dlc_senseispath))
			OnitamaApplicationManager.Instance.Configuration.Settings.RemoveDLCElement(EStoreProductId.dlc_senseispath);
		
		UpdateCheckmarks();
		
		if (m_OnElementSelectedCallback != null)
			m_OnElementSelectedCallback();
	}

	/// <summary>
	/// Raised when selected the Sensei's Path card set.
	/// </summary>
	public void OnSenseisPathSelected()
	{
		// An active shop icon means the expansion is not owned, so the store opens for it and the
		// settings are left unchanged; the markers and the callback still update afterwards.
		if (SenseisPathShopIcon.activeSelf)
		{
			MonoSingleton<ScreenManager>.Instance.ChangeScreen(EScreen.StoreScreen, m_CurrentScreen, EScreenTransition.MenuScreenTransition, true, null,
			                                                   new System.Collections.Generic.List<string> {"expansion_dropdown", EStoreProductId.dlc_senseispath.ToString()});
		}
		else
		{
			if (!OnitamaApplicationManager.Instance.Configuration.Settings.ContainsDLCElement(EStoreProductId.dlc_senseispath))
				OnitamaApplicationManager.Instance.Configuration.Settings.AddDLCElement(EStoreProductId.dlc_senseispath);
		
			OnitamaApplicationManager.Instance.Configuration.Settings.UseBaseDeck = false;
		}
		
		UpdateCheckmarks();
		
		if (m_OnElementSelectedCallback != null)
			m_OnElementSelectedCallback();
	}

	/// <summary>
	/// Raised when selected the both card sets.
	/// </summary>
	public void OnBothDecksSelected()
	{
		if (!OnitamaApplicationManager.Instance.Configuration.Settings.ContainsDLCElement(EStoreProductId.dlc_senseispath))
			OnitamaApplicationManager.Instance.Configuration.Settings.AddDLCElement(EStoreProductId.dlc_senseispath);
		
		// Having the expansion plus UseBaseDeck true is the combination shown as
		// AllDecksCheckMark.
		OnitamaApplicationManager.Instance.Configuration.Settings.UseBaseDeck = true;
		
		UpdateCheckmarks();
		
		if (m_OnElementSelectedCallback != null)
			m_OnElementSelectedCallback();
	}
}
