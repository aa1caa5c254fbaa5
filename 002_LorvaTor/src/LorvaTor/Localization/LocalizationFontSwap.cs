/*
 * Serializable data listing, for each LanguageID, pairs of TextMeshPro font assets: the font to be
 * replaced and the font that replaces it.
 */
using System.Collections.Generic;
using System;
using TMPro;
using UnityEngine;

namespace LorvaTor.Localization
{
	[Serializable]
	public class LocalizationFontSwap
	{
		public string LanguageID = string.Empty;
		public List<LocalizationFontSwapInfo> SwapInformations = new List<LocalizationFontSwapInfo>();
	}

	[Serializable]
	public class LocalizationFontSwapInfo
	{
		public TMP_FontAsset ReplaceeFont;
		public TMP_FontAsset ReplacerFont;
	}
}
