// Stand-in for TextMesh Pro's TMPro.TMP_Text, TextMeshPro and TextMeshProUGUI: the text and what the game
// reads of its layout (the character count with rich-text tags left out); nothing is drawn.
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

namespace TMPro
{
	public class TMP_Text : Graphic
	{
		static readonly Regex s_oTag = new Regex("<[^<>]*>");

		[SerializeField] string m_text = string.Empty;
		[SerializeField] int m_maxVisibleCharacters = 99999;

		public string text { get { return m_text; } set { m_text = value ?? string.Empty; } }

		public int maxVisibleCharacters { get { return m_maxVisibleCharacters; } set { m_maxVisibleCharacters = value; } }

		/// <summary>The layout of the current text, as if the mesh were regenerated on every read.</summary>
		public TMP_TextInfo textInfo { get { return new TMP_TextInfo { characterCount = s_oTag.Replace(m_text, string.Empty).Length }; } }
	}

	public class TMP_TextInfo
	{
		public int characterCount;
	}

	public class TextMeshPro : TMP_Text { }

	public class TextMeshProUGUI : TMP_Text { }
}
