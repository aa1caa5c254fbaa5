using System;
using System.Collections.Generic;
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
		DropdownListContent.SetActive(false);
	}

	protected override void ShowDropdownList()
	{
		DropdownListContent.SetActive(true);
	}
}
