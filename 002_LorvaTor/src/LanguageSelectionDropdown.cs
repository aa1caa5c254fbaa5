using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using LorvaTor.Localization;
using UnityEngine;

/// <summary>
/// Language dropdown of the options screen; one LanguageButton per language of the language map.
/// </summary>
public class LanguageSelectionDropdown : DropdownComponent
{
	[Header("Languages")]
	[SerializeField]
	private List<LanguageButton> LanguageButtons = new List<LanguageButton>();

	private Action m_OnElementSelectedCallback;

	/// <summary>
	/// aOnElementSelectedCallback runs after a language is picked (the options screen closes the
	/// list with it).
	/// </summary>
	public void Initialize(Action aOnElementSelectedCallback)
	{
		m_OnElementSelectedCallback = aOnElementSelectedCallback;

		// Pivot at the top so the list grows and shrinks downward from the header.
		((RectTransform)DropDownListTemplate.transform).pivot = new Vector2(0.5f, 1f);

		UpdateSelection();
	}

	/// <summary>
	/// Button of a language, wired with the language's name (an ELanguage value): switches the
	/// localization and saves it in the settings.
	/// </summary>
	public void OnLanguageSelected(string aLanguage)
	{
		LanguageSettings lSettings = LocalizationInterface.LanguageMap.GetLanguageSettings((ELanguage)Enum.Parse(typeof(ELanguage), aLanguage));
		if (lSettings != null)
		{
			LocalizationInterface.Language = lSettings.LanguageKey;
			OnitamaApplicationManager.Instance.Configuration.Settings.Language = lSettings.LanguageKey;
			OnitamaApplicationManager.Instance.SaveGameConfiguration(false);
		}

		UpdateSelection();

		if (m_OnElementSelectedCallback != null)
			m_OnElementSelectedCallback();
	}

	private void UpdateSelection()
	{
		LanguageSettings lCurrent = LocalizationInterface.LanguageMap.GetLanguageSettingsByKey(LocalizationInterface.Language);
		SelectedText.text = lCurrent != null ? lCurrent.LanguageKey : DefaultText;

		foreach (LanguageButton lButton in LanguageButtons)
		{
			if (lCurrent != null && lButton.Language == lCurrent.Language)
				lButton.Select();
			else
				lButton.Deselect();
		}
	}

	protected override void HideDropdownList()
	{
		DropdownArrowAnimator.SetBool("DropdownActive", false);
		ShadowContainer.GetComponent<Animator>().SetBool("ShowShadow", false);

		var templateRT = (RectTransform)DropDownListTemplate.transform;
		templateRT.anchorMin = new Vector2(0f, 0f);
		templateRT.anchorMax = new Vector2(1f, 1f);

		// Collapses the list, then puts the dropdown back under its own parent, out of the shadow.
		DOTweenAnimation = DOTween.Sequence().Append(templateRT.DOSizeDelta(Vector2.zero, DropdownTime))
		                                     .Join(templateRT.DOAnchorPos3D(Vector3.zero, DropdownTime))
		                                     .AppendCallback(() =>
		                                     {
			                                     DropdownListContent.SetActive(false);
			                                     transform.SetParent(OpponentDropdownInitParent, true);
			                                     transform.SetAsLastSibling();
			                                     ShadowContainer.gameObject.SetActive(false);
		                                     });
	}

	protected override void ShowDropdownList()
	{
		DropdownListContent.SetActive(true);
		DropdownArrowAnimator.SetBool("DropdownActive", true);
		ShadowContainer.gameObject.SetActive(true);
		ShadowContainer.GetComponent<Animator>().SetBool("ShowShadow", true);

		// Moved into the shadow container so it draws above the shadow overlay.
		transform.SetParent(ShadowContainer.transform, true);

		StartCoroutine(ShowDropdownCoroutine());
	}

	private IEnumerator ShowDropdownCoroutine()
	{
		// Waits one frame so layout has sized the content before its height is read.
		yield return new WaitForEndOfFrame();

		var templateRT = (RectTransform)DropDownListTemplate.transform;
		templateRT.anchorMin = new Vector2(0f, 1f);
		templateRT.anchorMax = new Vector2(1f, 1f);

		DOTweenAnimation = DOTween.Sequence().Append(templateRT.DOSizeDelta(new Vector2(templateRT.sizeDelta.x, (DropdownListContent.transform as RectTransform).sizeDelta.y), DropdownTime));
	}
}
