/*
 * Draws the visual state of one board cell. CreateAssets instantiates selection and target
 * overlays as hidden children, and the Show/Hide methods drive their animators and tint their
 * images. CreateAssets must run before every other method, since they all use the fields it sets.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Linq;
using System.Collections.Generic;

[System.Serializable]
public class GridElement : MonoBehaviour
{
	private const string ANIMATION_IN = "In";
	private const string ANIMATION_OUT = "Out";
	private const string GLOW_NAME = "Glow";

	public Vector2 Position;

	private GameObject m_Selection;
	private Animator m_SelectionAnimator;
	private GameObject m_Target;
	private Animator m_TargetAnimator;

	public void CreateAssets(GameObject aSelectionPrefab, GameObject aTargetPrefab)
	{
		m_Selection = Instantiate(aSelectionPrefab);
		m_Selection.transform.SetParent(transform, false);
		m_Selection.SetActive(false);
		m_SelectionAnimator = m_Selection.GetComponent<Animator>();

		m_Target = Instantiate(aTargetPrefab);
		m_Target.transform.SetParent(transform, false);
		m_Target.SetActive(false);
		m_TargetAnimator = m_Target.GetComponent<Animator>();
	}

	public void ShowSelection(Color aElementColor, Color aGlowColor)
	{
		m_Selection.SetActive(true);
		// Selection is driven by one-shot "In"/"Out" triggers. The target instead uses a
		// persistent bool parameter also named "In".
		m_SelectionAnimator.SetTrigger(ANIMATION_IN);

		ColorizeElement(m_Selection, aElementColor, aGlowColor);
	}

	public void HideSelection()
	{
		// Hiding only fires the "Out" trigger. The overlay GameObject stays active.
		m_SelectionAnimator.SetTrigger(ANIMATION_OUT);
	}

	public void ShowTarget(Color aElementColor, Color aGlowColor)
	{
		m_Target.SetActive(true);
		m_TargetAnimator.SetBool(ANIMATION_IN, true);

		ColorizeElement(m_Target, aElementColor, aGlowColor);
	}

	public void HideTarget()
	{
		m_TargetAnimator.SetBool(ANIMATION_IN, false);
	}

	private void ColorizeElement(GameObject aElement, Color aElementColor, Color aGlowColor)
	{
		// Images named "Glow" take the glow colour, and every other Image found, including one on
		// the overlay root, takes the element colour.
		List<Image> tImages = aElement.GetComponentsInChildren<Image>().ToList();

		foreach(Image tImage in tImages)
		{
			if(tImage.gameObject.name == GLOW_NAME)
			{
				tImage.color = aGlowColor;
			}
			else
			{
				tImage.color = aElementColor;
			}
		}
	}

	public void TutorialHighlightGridElement()
	{
		// The tutorial highlight acts only on the target animator, through its "Highlighted" bool.
		m_TargetAnimator.SetBool("Highlighted", true);
	}

	public void TutorialRemoveHighlightGridElement()
	{
		m_TargetAnimator.SetBool("Highlighted", false);
	}
}
