using UnityEngine;
using DG.Tweening;
using LorvaTor;


/// <summary>
/// Store carousel elements. Handle transforms of selected & unselected elements handling 
/// </summary>
public abstract class CarouselElement : MonoBehaviour
{
	[SerializeField]
	protected float ImageIncreaseSize = 0.5f;

	protected Vector2 m_FocusedRange;

	public abstract void FocusElement();
	public abstract void UnfocusElement();

	public float FocusedPosition { get; protected set; }

	/// <summary>
	/// Handles element transform, increase scale if element is between the delimited borders
	/// </summary>
	public void UpdateSize(float aScrollViewPosition)
	{
		// Outside the focus range the element is at normal scale; inside it the scale peaks at
		// FocusedPosition.
		if (aScrollViewPosition >= m_FocusedRange.x && aScrollViewPosition <= m_FocusedRange.y)
		{
			if (aScrollViewPosition < FocusedPosition)
			{
				// Rises linearly from 1 at range.x to 1 + ImageIncreaseSize at FocusedPosition;
				// e.g. range 0..1, focus 0.5, increase 0.5, position 0.25 gives 1.25.
				float newSize = 1f + (ImageIncreaseSize * ((aScrollViewPosition - m_FocusedRange.x) / (FocusedPosition - m_FocusedRange.x)));
				// Z scale is zero, flattening the element on that axis.
				transform.localScale = new Vector3(newSize, newSize, 0.0f);
			}
			else
			{
				// Falls linearly from the peak at FocusedPosition back to 1 at range.y; with the
				// numbers above, position 0.75 gives 1.25.
				float newSize = 1f + (ImageIncreaseSize * (1f - ((aScrollViewPosition - FocusedPosition) / (m_FocusedRange.y - FocusedPosition))));
				transform.localScale = new Vector3(newSize, newSize, 0.0f);
			}
		}
		else
		{
			transform.localScale = Vector3.one;
		}

	}
}
