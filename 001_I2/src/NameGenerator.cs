/*
 * Gives random avatar names from a male and a female list (inspector data, with small defaults).
 */
using UnityEngine;

public class NameGenerator : SceneSingleton<NameGenerator>
{
	public string[] m_asMaleNames = { "Marco", "Hugo", "Kenji", "Omar", "Lucas", "Ivan", "Tomas", "Diego" };
	public string[] m_asFemaleNames = { "Laura", "Aiko", "Nadia", "Sofia", "Marta", "Elena", "Yara", "Clara" };

	public string GetName(bool _bMale)
	{
		string[] asNames = _bMale ? m_asMaleNames : m_asFemaleNames;
		return asNames[RandomUtils.getInt("names", 0, asNames.Length)];
	}
}
