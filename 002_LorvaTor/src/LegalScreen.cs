/*
 * Shows a legal screen that switches between a credits panel and paged legal text, where each page
 * is one localization term shown through a single localized text component. The Terms of Use and
 * Privacy Policy handlers point the page list at one of two fixed term lists, restart at the first
 * page and reveal the left/right arrows. The arrow handlers then step through that list with
 * wraparound. Credits hides the text and the arrows again, and Start opens on credits and fills
 * the version label.
 */
using I2.Loc;
using LorvaTor;
using LorvaTor.ScreenModule;
using LorvaTor.VersionModule;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class LegalScreen : BaseScreen
{
	[Header("Credits"), SerializeField]
	private GameObject CreditsPanel;

	[Header("Object references"), SerializeField]
	private Localize LocalizeTextComponent;

	[SerializeField]
	private Transform TextElementsContainer;

	[SerializeField]
	private CanvasGroup LeftRightButtonCanvasGroup;

	[Header("Version"), SerializeField]
	private TextMeshProUGUI VersionTxt;

	[Header("Animator"), SerializeField]
	private Animator CreditsButtonAnimator;

	[SerializeField]
	private Animator TermsOfUseButtonAnimator;

	[SerializeField]
	private Animator PrivacyPolicyButtonAnimator;

	/// <summary>
	/// Fifteen terms, shown one per page in list order.
	/// </summary>
	private List<string> TermsOfUseLocalizationTerms = new List<string>
	{
		"Legal/TOS_01",
		"Legal/TOS_02",
		"Legal/TOS_03",
		"Legal/TOS_04",
		"Legal/TOS_05",
		"Legal/TOS_06",
		"Legal/TOS_07",
		"Legal/TOS_08",
		"Legal/TOS_09",
		"Legal/TOS_10",
		"Legal/TOS_11",
		"Legal/TOS_12",
		"Legal/TOS_13",
		"Legal/TOS_14",
		"Legal/TOS_15"
	};

	private List<string> PrivacyPolicyLocalizationTerms = new List<string>
	{
		"Legal/PP_01",
		"Legal/PP_02",
		"Legal/PP_03",
		"Legal/PP_04",
		"Legal/PP_05",
		"Legal/PP_06",
		"Legal/PP_07",
		"Legal/PP_08",
		"Legal/PP_09",
		"Legal/PP_10",
		"Legal/PP_11",
		"Legal/PP_12"
	};

	/// <summary>
	/// Holds a reference to one of the two term lists once a legal tab is chosen. It is empty
	/// before that, and the arrows are only made visible and interactive after a list has been
	/// assigned.
	/// </summary>
	private List<string> m_CurrentTextList = new List<string>();

	/// <summary>
	/// Index into m_CurrentTextList, kept within 0 to Count-1 by both arrow handlers.
	/// </summary>
	private int m_CurrentListTextIndex;

	private void Start()
	{
		OnCredits();
		VersionTxt.text = "Version " + VersionManager.ApplicationVersionNumber.GetVersionStr();
		LeftRightButtonCanvasGroup.alpha = 0f;
		// The chained assignment sets interactable and blocksRaycasts to false together, so the
		// invisible arrows also ignore clicks.
		LeftRightButtonCanvasGroup.blocksRaycasts = (LeftRightButtonCanvasGroup.interactable = false);
	}

	public override bool OnBackButtonClick()
	{
		MonoSingleton<ScreenManager>.Instance.HideScreen(EScreen.LegalScreen, false, null);
		return true;
	}

	public void OnCredits()
	{
		CreditsPanel.SetActive(true);
		TextElementsContainer.gameObject.SetActive(false);
		LeftRightButtonCanvasGroup.alpha = 0f;
		LeftRightButtonCanvasGroup.blocksRaycasts = (LeftRightButtonCanvasGroup.interactable = false);
		// Each tab handler sets Selected to true on its own button animator and to false on the
		// other two.
		CreditsButtonAnimator.SetBool("Selected", true);
		TermsOfUseButtonAnimator.SetBool("Selected", false);
		PrivacyPolicyButtonAnimator.SetBool("Selected", false);
	}

	public void OnTermsOfUse()
	{
		InitializeTextElements(TermsOfUseLocalizationTerms);
		LeftRightButtonCanvasGroup.alpha = 1f;
		LeftRightButtonCanvasGroup.blocksRaycasts = (LeftRightButtonCanvasGroup.interactable = true);
		CreditsButtonAnimator.SetBool("Selected", false);
		TermsOfUseButtonAnimator.SetBool("Selected", true);
		PrivacyPolicyButtonAnimator.SetBool("Selected", false);
	}

	public void OnPrivacyPolicies()
	{
		InitializeTextElements(PrivacyPolicyLocalizationTerms);
		LeftRightButtonCanvasGroup.alpha = 1f;
		LeftRightButtonCanvasGroup.blocksRaycasts = (LeftRightButtonCanvasGroup.interactable = true);
		CreditsButtonAnimator.SetBool("Selected", false);
		TermsOfUseButtonAnimator.SetBool("Selected", false);
		PrivacyPolicyButtonAnimator.SetBool("Selected", true);
	}

	private void InitializeTextElements(List<string> aTextElements)
	{
		CreditsPanel.SetActive(false);
		TextElementsContainer.gameObject.SetActive(true);
		// Stores the list itself rather than a copy, and switching tabs always restarts at page 0.
		m_CurrentTextList = aTextElements;
		m_CurrentListTextIndex = 0;
		UpdateText();
	}

	private void ClearAllElements(List<Transform> aElementsToDelete)
	{
		foreach (Transform item in aElementsToDelete)
		{
			UnityEngine.Object.Destroy(item.gameObject);
		}
	}

	private void UpdateText()
	{
		LocalizeTextComponent.SetTerm(m_CurrentTextList[m_CurrentListTextIndex]);
	}

	public void OnLeftButtonTriggered()
	{
		// Wraps backward, so from index 0 on the 12-term privacy list it moves to 11.
		m_CurrentListTextIndex = ((m_CurrentListTextIndex == 0) ? (m_CurrentTextList.Count - 1) : (m_CurrentListTextIndex - 1));
		UpdateText();
	}

	public void OnRightButtonTriggered()
	{
		// Wraps forward, so at index 14 of the 15-term list it returns to 0.
		m_CurrentListTextIndex = ((m_CurrentListTextIndex == m_CurrentTextList.Count - 1) ? 0 : (m_CurrentListTextIndex + 1));
		UpdateText();
	}
}
