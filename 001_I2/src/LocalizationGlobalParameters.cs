/*
 * The game's localization parameters (SETS, POINTS, WINNER1, P1...): values that translated texts
 * show in place of their {[NAME]} tags.
 */
using System.Collections.Generic;
using I2.Loc;

public class LocalizationGlobalParameters : SceneSingleton<LocalizationGlobalParameters>, ILocalizationParamsManager
{
	Dictionary<string, string> m_asParams = new Dictionary<string, string>();

	public void SetParam(string _sName, string _sValue)
	{
		m_asParams[_sName] = _sValue;
	}

	public string GetParameterValue(string _sName)
	{
		string sValue;
		return m_asParams.TryGetValue(_sName, out sValue) ? sValue : null;
	}
}
