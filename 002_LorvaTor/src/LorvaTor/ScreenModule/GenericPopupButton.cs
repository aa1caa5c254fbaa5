using System;
using UnityEngine;

namespace LorvaTor.ScreenModule
{
	/// <summary>
	/// Extra button of a GenericPopup, placed between its anchors in the button panel. Callback is
	/// set at run time.
	/// </summary>
	[Serializable]
	public class GenericPopupButton
	{
		public string Text;
		[NonSerialized] public Action Callback;
		public bool CloseOnClick;
		public Vector2 MinAnchors;
		public Vector2 MaxAnchors;
		public Sprite BackgroundImage;
	}
}
