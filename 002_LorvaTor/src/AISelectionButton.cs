/*
 * Wraps a UI button and its label: SetTriggerAction adds a click listener that runs the given
 * action, and SetText replaces the label text.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class AISelectionButton : MonoBehaviour
{
	public Button			Button;
	public TextMeshProUGUI Text;
	public System.Action	TriggerAction;

	public void SetTriggerAction( System.Action aAction )
	{
		Button.onClick.AddListener( delegate { aAction.Invoke(); } );
	}

	public void SetText( string aText )
	{
		Text.text = aText;
	}
}
