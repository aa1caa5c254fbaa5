using System;
using I2.Loc;
using LorvaTor.SaveModule;

namespace LorvaTor.Localization {
	public static class LocalizationInterface {
		public static event Action<string> OnLanguageChanged;
		private static void RaiseOnLanguageChanged() {
			if (OnLanguageChanged != null) {
				OnLanguageChanged(Language);
			}
		}

		public static LocalizationSettings Settings {
			get; private set;
		}

		public static LanguageMap LanguageMap {
			get; private set;
		}

		public static string Language {
			get {
				return LocalizationManager.CurrentLanguage;
			}
			set {
				string previousLang = LocalizationManager.CurrentLanguage;

				LocalizationManager.CurrentLanguage = value;

				// Raises the event only when the language really changes, compared before the
				// assignment.
				if (!previousLang.Equals(value)) {
					RaiseOnLanguageChanged();
				}
			}
		}

		public static string GetLocalizedTextByID(string ID) {
			return ScriptLocalization.Get(ID);
		}

		/// <summary>
		/// Call to find a localized version of the string text.
		/// </summary>
		/// <returns>Installed localized version if found, else will be the same string sent.</returns>
		/// <param name="aText">String text.</param>
		public static string GetLocalizedText(string aText) {
			string localizedText = GetLocalizedTextByID(aText);

			// An empty lookup falls back to the input text itself, so a missing term shows as its
			// key.
			if (localizedText != string.Empty) {
				return localizedText;
			} else {
				return aText;
			}
		}

		/// <summary>
		/// Call this method to retrieve all categories currently in the Localization Manager
		/// </summary>
		/// <returns>Categories from the manager.</returns>
		public static string[] GetCategories() {
			return LocalizationManager.GetCategories().ToArray();
		}

		/// <summary>
		/// Call this method to get all strings from a certain category.
		/// </summary>
		/// <returns>The string from category.</returns>
		/// <param name="aCategory">A category.</param>
		public static string[] GetStringFromCategory(string aCategory) {
			return LocalizationManager.GetTermsList(aCategory).ToArray();
		}

		/// <summary>
		/// Get the first index of aToFind in the list aStrings.
		/// </summary>
		/// <returns>The string index.</returns>
		/// <param name="aToFind">A to find.</param>
		/// <param name="aStrings">A strings.</param>
		public static int GetStringIndex(string aToFind, string[] aStrings) {
			// Both a missing string and no match give 0, so a result of 0 cannot tell a miss from
			// a match at the first entry.
			if (string.IsNullOrEmpty(aToFind)) {
				return 0;
			}

			for (int i = 0; i < aStrings.Length; i++) {
				if (aStrings[i] == aToFind) {
					return i;
				}
			}

			return 0;
		}

		/// <summary>
		/// Verify if the text provided is supported by the manager, i.e, is a valid language.
		/// </summary>
		/// <returns><c>true</c> if is language supported the specified aLanguage; otherwise, <c>false</c>.</returns>
		/// <param name="aLanguage">A language.</param>
		public static bool IsLanguageSupported(string aLanguage) {
			return !string.IsNullOrEmpty(LocalizationManager.GetSupportedLanguage(aLanguage));
		}

		public static void Init(LocalizationSettings aSettings, LanguageMap aLanguageMap) {
			Settings = aSettings;
			LanguageMap = aLanguageMap;
			
			// Reloads the translation sources after the settings are stored.
			LocalizationManager.UpdateSources();
		}
	}
}
