/*
 * Popup layout data: title and message localization terms, flags for the default buttons, and
 * extra buttons, whose list starts empty rather than null.
 */
using System;
using System.Collections.Generic;

namespace LorvaTor.ScreenModule
{
	/// <summary>
	/// Content and buttons of one GenericPopup layout.
	/// </summary>
	[Serializable]
	public class GenericPopupData
	{
		public string TitleLocalizationTerm;
		public string MessageLocalizationTerm;
		public bool UseDefaultYesButton;
		public bool UseDefaultNoButton;
		public bool UseDefaultCloseButton;
		public bool UseDefaultOkayButton;
		public float GenericButtonPanelHeight;
		public List<GenericPopupButton> GenericButtonList = new List<GenericPopupButton>();
	}
}
