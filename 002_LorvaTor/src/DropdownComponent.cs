/*
 * Base class for animated dropdowns. OnDropdownSelected flips IsOpened and calls Show or Hide, and
 * each of these first kills the Sequence held in DOTweenAnimation, so a new open or close
 * animation replaces one still running. Derived classes implement ShowDropdownList and
 * HideDropdownList and store their new Sequence in DOTweenAnimation, so the next call can stop it.
 */
using DG.Tweening;
using LorvaTor;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public abstract class DropdownComponent : MonoBehaviour
{
	public bool IsOpened { get; protected set; }

	[Header("DropdownSettings")]
	[SerializeField]
	protected float DropdownTime = 0.5f;
	[SerializeField]
	protected float DropdownEndHeight;
	[SerializeField]
	protected string DefaultText = string.Empty;
	
	// General use
	[Header("Object references")]
	[SerializeField]
	protected GameObject DropdownArrow;
	[SerializeField]
	protected Animator DropdownArrowAnimator;

	[SerializeField]
	protected Image BackgroundImage;
	[SerializeField]
	protected Image BackgroundShadowImage;
	[SerializeField]
	protected Color DefaultColor;

	[SerializeField]
	protected TextMeshProUGUI SelectedText;
	
	[SerializeField]
	protected GameObject DropDownListTemplate;
	[SerializeField]
	protected GameObject DropdownListContent;

	[Header("Shadow Container")]
	[SerializeField]
	protected Image ShadowContainer;
	[SerializeField]
	protected Transform OpponentDropdownInitParent;

	/// <summary>
	/// Set by derived classes; KillAnimationIfOngoing kills it and clears it to null.
	/// </summary>
	protected Sequence DOTweenAnimation;

	/// <summary>
	/// Show the dropdown list
	/// </summary>
	protected abstract void ShowDropdownList();

	/// <summary>
	/// Hides the drop down list.
	/// </summary>
	protected abstract void HideDropdownList();

    /// <summary>
    /// Show does not change IsOpened, so calling it directly leaves the flag as it was.
    /// </summary>
    public void Show()
    {
		KillAnimationIfOngoing();

      	ShowDropdownList();
    }

    public void Hide()
    {
		KillAnimationIfOngoing();
		
        HideDropdownList();
    }
	
	/// <summary>
	/// Raised when dropdown is selected.
	/// </summary>
	public void OnDropdownSelected()
	{
		// Toggled before Show or Hide runs, so IsOpened reflects the target state even while the
		// animation is still playing.
		IsOpened = !IsOpened;
		
		if (IsOpened)
		{
			Show();
		}
		else
		{
			Hide();
		}
	}

	/// <summary>
	/// Kills the animation if ongoing.
	/// </summary>
	protected void KillAnimationIfOngoing()
	{
		if (DOTweenAnimation != null)
		{
			DOTweenAnimation.Kill();
			DOTweenAnimation = null;
		}
	}
}
