/*
 * Pairs an EGenericPopupPreset button layout with its popup content.
 */
using System;

namespace LorvaTor.ScreenModule
{
	[Serializable]
	public class GenericPopupPresetData
	{
		public EGenericPopupPreset Preset;
		public GenericPopupData PopupData;
	}
}
