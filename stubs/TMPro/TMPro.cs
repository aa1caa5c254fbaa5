// Stands in for the TextMesh Pro text components: plain data holders.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
	[Flags]
	public enum FontStyles
	{
		Normal = 0,
		Bold = 1,
		Italic = 2
	}

	public class TMP_FontAsset : UnityEngine.Object
	{
	}

	/// <summary>
	/// A bare Graphic in this stub; TextMesh Pro's derives from TMP_Text.
	/// </summary>
	public class TextMeshProUGUI : Graphic
	{
		public string text { get; set; } = string.Empty;
		public TMP_FontAsset font { get; set; }
		public float fontSize { get; set; }
		public FontStyles fontStyle { get; set; }

		public void SetText(string sourceText)
		{
			text = sourceText;
		}
	}

	/// <summary>
	/// A Behaviour, unlike TextMesh Pro's Selectable.
	/// </summary>
	public class TMP_InputField : Behaviour
	{
		public enum ContentType
		{
			Standard,
			IntegerNumber,
			DecimalNumber
		}

		public string text { get; set; } = string.Empty;
		public ContentType contentType { get; set; }
		public TouchScreenKeyboardType keyboardType { get; set; }
	}
}
