/*
 * Shows one of two tabs of localized rule text. Start opens The Game tab. Each tab button stops
 * any fill still running, starts InitializeTextElements with that tab's list, and sets the two
 * animators' Selected flags. The coroutine builds hidden elements one per frame, then destroys the
 * old children and activates the new ones together, so the content swaps in a single frame.
 */
using System.Collections;
using System.Collections.Generic;
using LorvaTor;
using LorvaTor.ScreenModule;
using UnityEngine;

public class RulesScreen : BaseScreen
{
	[SerializeField]
	private Transform TextElementsContainer;
	
	[Header("Prefabs")]
	[SerializeField]
	private GameObject TitleElementPrefab;
	[SerializeField]
	private GameObject TextElementPrefab;
	
	[Header("Animation")] [SerializeField]
	private Animator TheGameButtonAnimator;
	[SerializeField]
	private Animator HowToPlayButtonAnimator;
	
	/// <summary>
	/// Handle of the running fill; null when none is running.
	/// </summary>
	private Coroutine PopulateTextCoroutine;
	
	[Header("The Game tab")]
	public List<RuleScreenTextElements> TheGameTextElements = new List<RuleScreenTextElements>();

	[Header("How to Play tab")]
	public List<RuleScreenTextElements> HowToPlayTextElements = new List<RuleScreenTextElements>();
	
	#region "MonoBehaviour"

	private void Start()
	{
		OnTheGameButtomTriggered();
	}

	#endregion
	
	public override bool OnBackButtonClick()
	{
		ScreenManager.Instance.HideScreen(EScreen.RulesScreen);
		
		return true;
	}

	public void OnTheGameButtomTriggered()
	{
		// A stopped fill leaves its hidden elements in the container, and the next pass collects
		// them for deletion along with the older children.
		if (PopulateTextCoroutine != null)
		{
			StopCoroutine(PopulateTextCoroutine);
		}
		
		PopulateTextCoroutine = StartCoroutine(InitializeTextElements(TheGameTextElements));
		TheGameButtonAnimator.SetBool("Selected", true);
		HowToPlayButtonAnimator.SetBool("Selected", false);
	}

	public void OnHowDoIPlayButtonTriggered()
	{
		if (PopulateTextCoroutine != null)
		{
			StopCoroutine(PopulateTextCoroutine);
		}
		PopulateTextCoroutine = StartCoroutine(InitializeTextElements(HowToPlayTextElements));
		
		TheGameButtonAnimator.SetBool("Selected", false);
		HowToPlayButtonAnimator.SetBool("Selected", true);
	}
	
	private IEnumerator InitializeTextElements(List<RuleScreenTextElements> aTextElements)
	{
		// The children are recorded before new elements are added to the same container. For
		// example, with 3 old children and 5 new elements, only those 3 are destroyed.
		List<Transform> elementsToDelete = new List<Transform>();

		foreach (Transform element in TextElementsContainer.transform)
		{
			elementsToDelete.Add(element);
		}
		
		
		List<GameObject> newElements = new List<GameObject>();
		
		foreach (RuleScreenTextElements element in aTextElements)
		{
			GameObject textElement = null;
			
			if (element.TextType == ERulesScreenTextType.Paragraph)
			{
				textElement = Instantiate(TextElementPrefab);
			}
			else if (element.TextType == ERulesScreenTextType.Title)
			{
				textElement = Instantiate(TitleElementPrefab);
			}
			
			// A type matching neither value creates nothing and is skipped.
			if (textElement == null)
				continue;
			
			textElement.GetComponent<I2.Loc.Localize>().SetTerm(element.LocalizationTerm);
			textElement.transform.SetParent(TextElementsContainer, false);
			textElement.transform.SetAsLastSibling();
			textElement.transform.localScale = Vector3.one;

			// Kept inactive until the old elements are removed.
			textElement.SetActive(false);
			newElements.Add(textElement);
			// Creates one element per frame.
			yield return null;
		}

		ClearAllElements(elementsToDelete);
		
		foreach (GameObject newElement in newElements)
		{
			newElement.SetActive(true);
		}

		PopulateTextCoroutine = null;
	}

	private void ClearAllElements(List<Transform> aElementsToDelete)
	{
		foreach (Transform element in aElementsToDelete)
		{
			Destroy(element.gameObject);
		}
	}
	
	[System.Serializable]
	public class RuleScreenTextElements
	{
		public string LocalizationTerm;
		public ERulesScreenTextType TextType;
	}

	public enum ERulesScreenTextType
	{
		Paragraph,
		Title
	}
}
