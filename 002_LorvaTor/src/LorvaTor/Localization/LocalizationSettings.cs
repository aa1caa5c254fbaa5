/*
 * Asset that holds the list of per-language font swaps.
 */
using System.Collections.Generic;
using UnityEngine;

namespace LorvaTor.Localization
{
	public class LocalizationSettings : ScriptableObject
	{
		public List<LocalizationFontSwap> FontSwaps = new List<LocalizationFontSwap>();
	}
}
