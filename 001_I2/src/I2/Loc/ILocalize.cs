/*
 * Declares two enums and two interfaces: one loads an object by path and type, and one maps a
 * parameter name to a string.
 */
using UnityEngine;

namespace I2.Loc
{
    public enum TranslationFlag : byte { Normal = 1, AutoTranslated = 2 }
    public enum ePluralType { Zero, One, Two, Few, Many, Plural }

	public interface IResourceManager_Bundles
	{
        Object LoadFromBundle(string path, System.Type assetType);
	}

	public interface ILocalizationParamsManager
	{
		string GetParameterValue(string Param);
	}
}
