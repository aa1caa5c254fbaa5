// Stands in for the I2 localization package: no translation data ships, so every term reads as itself.
using System.Collections.Generic;
using TMPro;
using UnityEngine;

namespace I2.Loc
{
	/// <summary>Shows its term on the TextMeshProUGUI of the same object while enabled (a blank object gets one).</summary>
	public class Localize : MonoBehaviour
	{
		private string m_Term;

		public void SetTerm(string primary)
		{
			m_Term = primary;
			if (!enabled)
			{
				return;
			}
			TextMeshProUGUI lText = GetComponent<TextMeshProUGUI>() ?? gameObject.AddComponent<TextMeshProUGUI>();
			lText.text = ScriptLocalization.Get(m_Term);
		}
	}

	public static class LocalizationManager
	{
		public static string CurrentLanguage { get; set; } = "English";

		/// <summary>Any named language is accepted: the text is the term in every language.</summary>
		public static string GetSupportedLanguage(string language)
		{
			return string.IsNullOrEmpty(language) ? null : language;
		}

		public static void UpdateSources()
		{
		}

		/// <summary>No source is loaded, so there are no categories and no terms.</summary>
		public static List<string> GetCategories()
		{
			return new List<string>();
		}

		public static List<string> GetTermsList(string Category = null)
		{
			return new List<string>();
		}
	}

	public static class ScriptLocalization
	{
		public static string Get(string Term)
		{
			return Term;
		}
	}
}
