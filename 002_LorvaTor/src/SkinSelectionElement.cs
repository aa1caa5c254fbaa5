using System;
using System.Collections.Generic;
using LorvaTor;
using LorvaTor.ScreenModule;
using LorvaTor.StoreModule;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One skin of the skin carousel; its toggle shows whether the skin is the active one.
/// </summary>
public class SkinSelectionElement : CarouselElement
{
	public Image PreviewImage;
	public Toggle SkinToggle;
	public GameObject FocusedMark;

	private BaseScreen m_AttachedScreen;
	private Action m_OnToggleChanged;

	public DLCSkinSettings SkinSettings { get; private set; }

	public void Initialize(DLCSkinSettings aSkinSettings, float aFocusedPosition, Vector2 aFocusedArea, BaseScreen aAttachedScreen, Action aOnToggleChanged)
	{
		SkinSettings = aSkinSettings;
		FocusedPosition = aFocusedPosition;
		m_FocusedRange = aFocusedArea;
		m_AttachedScreen = aAttachedScreen;
		m_OnToggleChanged = aOnToggleChanged;

		PreviewImage.sprite = aSkinSettings.PreviewImage;
		FocusedMark.SetActive(false);
		CheckToggle();
	}

	public override void FocusElement()
	{
		FocusedMark.SetActive(true);
	}

	public override void UnfocusElement()
	{
		FocusedMark.SetActive(false);
	}

	/// <summary>
	/// Sets the toggle from the active skin.
	/// </summary>
	public void CheckToggle()
	{
		SkinToggle.isOn = GameManager.Instance.SkinMap.GetSkinSettingsByActiveDLCs().Skin == SkinSettings.Skin;
	}

	/// <summary>
	/// Button of the element: an owned skin (or the default one) becomes the active skin; an
	/// unowned one opens the store on it.
	/// </summary>
	public void OnSkinSelected()
	{
		bool lIsOwned = SkinSettings.Skin == ESkin.Default ||
		                MonoSingleton<StoreManager>.Instance.GetProduct(SkinSettings.StoreID).Count > 0 ||
		                MonoSingleton<StoreManager>.Instance.GetProduct(EStoreProductId.bundle_everything).Count > 0;

		if (!lIsOwned)
		{
			MonoSingleton<ScreenManager>.Instance.ChangeScreen(EScreen.StoreScreen, m_AttachedScreen, EScreenTransition.MenuScreenTransition, true, null,
			                                                   new List<string> { "skin_carousel", SkinSettings.StoreID.ToString() });
			return;
		}

		GameManager.Instance.SkinMap.SetActiveSkin(SkinSettings.Skin);

		if (m_OnToggleChanged != null)
			m_OnToggleChanged();
	}
}
