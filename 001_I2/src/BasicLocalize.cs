/*
 * A localized label: the TMP text on the same object shows the term m_sCategory/m_sTerm in the
 * current language, with the game's {[NAME]} parameters filled and {0}, {1}... replaced by
 * m_params. It updates when enabled and whenever the language changes.
 */
using UnityEngine;
using TMPro;
using I2.Loc;

public class BasicLocalize : MonoBehaviour
{
	public string m_sCategory;
	public string m_sTerm;
	public string[] m_params;

	void OnEnable()
	{
		LocalizationManager.OnLocalizeEvent += UpdateText;
		UpdateText();
	}

	void OnDisable()
	{
		LocalizationManager.OnLocalizeEvent -= UpdateText;
	}

	public void UpdateText()
	{
		string sTerm = string.IsNullOrEmpty(m_sCategory) ? m_sTerm : m_sCategory + "/" + m_sTerm;
		string sText = UnityUtils.getTranslationWithParams(sTerm);
		if (m_params != null && m_params.Length > 0)
		{
			sText = string.Format(sText, m_params);
		}
		GetComponent<TMP_Text>().text = sText;
	}
}
