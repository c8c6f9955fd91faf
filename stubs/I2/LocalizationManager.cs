// Stand-in for I2 Localization's I2.Loc.LocalizationManager: the current language and a term table per
// language that a host fills; a missing term translates to its own key.
using System.Collections.Generic;

namespace I2.Loc
{
	public static class LocalizationManager
	{
		public delegate void OnLocalizeCallback();

		static readonly Dictionary<string, Dictionary<string, string>> s_aoTerms = new Dictionary<string, Dictionary<string, string>>();
		static string s_sCurrentLanguage = "English";

		/// <summary>Raised when the current language changes, so localized texts can update.</summary>
		public static event OnLocalizeCallback OnLocalizeEvent;

		public static string CurrentLanguage
		{
			get { return s_sCurrentLanguage; }
			set
			{
				if (string.IsNullOrEmpty(value) || value == s_sCurrentLanguage) return;
				s_sCurrentLanguage = value;
				if (OnLocalizeEvent != null) OnLocalizeEvent();
			}
		}

		/// <summary>Host API of the stand-in: adds or replaces a term's translation in a language.</summary>
		public static void AddTranslation(string language, string term, string translation)
		{
			Dictionary<string, string> aoTerms;
			if (!s_aoTerms.TryGetValue(language, out aoTerms)) s_aoTerms[language] = aoTerms = new Dictionary<string, string>();
			aoTerms[term] = translation;
		}

		public static bool TryGetTranslation(string Term, out string Translation)
		{
			Dictionary<string, string> aoTerms;
			Translation = null;
			return Term != null && s_aoTerms.TryGetValue(s_sCurrentLanguage, out aoTerms) && aoTerms.TryGetValue(Term, out Translation);
		}

		/// <summary>The term in the current language, or the term key itself when it has no translation.</summary>
		public static string GetTranslation(string Term)
		{
			string sTranslation;
			return TryGetTranslation(Term, out sTranslation) ? sTranslation : Term;
		}
	}
}
