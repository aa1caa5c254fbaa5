// The `show` command: what a screen shows, as a user would read it.
using TMPro;
using UnityEngine;

namespace Host
{
	public static class Show
	{
		/// <summary>
		/// Prints the shown objects of the newest shown screen of that class, a line each, indented by depth, with the text
		/// of those that carry one, a button that is not interactable as disabled and the selected object as such; hidden
		/// objects and what is under them are left out.
		/// </summary>
		public static void Screen(string aClass)
		{
			Print(Program.Find(aClass).transform, 0);
		}

		private static void Print(Transform aTransform, int aDepth)
		{
			if (!aTransform.gameObject.activeSelf)
			{
				return;
			}
			TextMeshProUGUI lText = aTransform.GetComponent<TextMeshProUGUI>();
			TMP_InputField lInput = aTransform.GetComponent<TMP_InputField>();
			string lShown = lText != null ? ": " + lText.text : lInput != null ? ": " + lInput.text : "";
			UnityEngine.UI.Slider lSlider = aTransform.GetComponent<UnityEngine.UI.Slider>();
			lShown += lSlider != null ? ": " + lSlider.value.ToString(System.Globalization.CultureInfo.InvariantCulture) : "";
			UnityEngine.UI.Toggle lToggle = aTransform.GetComponent<UnityEngine.UI.Toggle>();
			lShown += lToggle != null ? (lToggle.isOn ? ": on" : ": off") : "";
			UnityEngine.UI.Button lButton = aTransform.GetComponent<UnityEngine.UI.Button>();
			lShown += lButton != null && !lButton.interactable ? ": disabled" : "";
			UnityEngine.EventSystems.EventSystem lEvents = UnityEngine.EventSystems.EventSystem.current;
			lShown += lEvents != null && lEvents.currentSelectedGameObject == aTransform.gameObject ? " (selected)" : "";
			Program.Out.WriteLine(new string(' ', 2 * aDepth) + aTransform.name + lShown);
			for (int i = 0; i < aTransform.childCount; i++)
			{
				Print(aTransform.GetChild(i), aDepth + 1);
			}
		}
	}
}
