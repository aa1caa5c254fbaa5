using LorvaTor.StoreModule;
using TMPro;
using UnityEngine;

/// <summary>
/// One product of the store carousel.
/// </summary>
public class PurchasableElement : CarouselElement
{
	public TextMeshProUGUI NameText;
	public GameObject FocusedMark;

	public StoreProductData ProductData { get; private set; }

	/// <summary>
	/// aFocusedPosition is the scroll position where the element is centred, aFocusedArea the
	/// scroll range in which it grows (see CarouselElement.UpdateSize).
	/// </summary>
	public void Initialize(StoreProductData aProductData, float aFocusedPosition, Vector2 aFocusedArea)
	{
		ProductData = aProductData;
		FocusedPosition = aFocusedPosition;
		m_FocusedRange = aFocusedArea;

		NameText.text = aProductData.Name_Localized;
		FocusedMark.SetActive(false);
	}

	public override void FocusElement()
	{
		FocusedMark.SetActive(true);
	}

	public override void UnfocusElement()
	{
		FocusedMark.SetActive(false);
	}
}
