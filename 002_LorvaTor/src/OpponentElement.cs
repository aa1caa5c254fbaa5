using System;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One AI-opponent button of the local game screen; its value is the AI level as an int.
/// </summary>
public class OpponentElement : MonoBehaviour
{
	public Image Icon;
	public TextMeshProUGUI NameText;
	public GameObject SelectedMark;

	private int m_Value;
	private Action<OpponentElement> m_OnSelected;

	/// <summary>
	/// aValue is the level selected now; the element shows itself selected when it matches.
	/// </summary>
	public void Initialize(AISettings aDefinition, int aValue, Action<OpponentElement> aOnSelected)
	{
		m_Value = (int)aDefinition.AILevel;
		m_OnSelected = aOnSelected;

		Icon.sprite = aDefinition.AIIcon;
		NameText.text = aDefinition.AILocalizedName;
		SelectedMark.SetActive(m_Value == aValue);
	}

	public int GetOpponentValue()
	{
		return m_Value;
	}

	public void SetSelectedOff()
	{
		SelectedMark.SetActive(false);
	}

	/// <summary>
	/// Button of the element.
	/// </summary>
	public void OnOpponentSelected()
	{
		SelectedMark.SetActive(true);

		if (m_OnSelected != null)
			m_OnSelected(this);
	}
}
