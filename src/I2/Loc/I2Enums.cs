/*
 * Declares localization types: a byte bit set for auto-translation, a translation query holding
 * text, source language, target languages and results, bit-valued language data flags, plural
 * categories, input tags and spreadsheet update modes.
 */
using UnityEngine;

namespace I2.Loc
{
	#region Translation
	public enum TranslationFlag : byte
	{
		AutoTranslated_Normal = 1,
		AutoTranslated_Touch = 2,
		/// <summary>
		/// 0xFF sets every bit of the byte, so it covers both Normal (1) and Touch (2).
		/// </summary>
		AutoTranslated_All = 0xFF,
	}
	#endregion

	#region Google Translation
	public struct TranslationQuery
	{
		public string Text;
		public string LanguageCode;
		public string[] TargetLanguagesCode;
		public string[] Results;
	}
	#endregion	

	public enum eLanguageDataFlags { DISABLED = 1, KEEP_LOADED = 2, NOT_LOADED = 4 }

	public enum ePluralType
	{
		// Order taken from CLDR https://unicode.org/cldr/charts/35/supplemental/language_plural_rules.html
		// And custom since https://developer.android.com/guide/topics/resources/string-resource
		Zero,
		One,
		Two,
		Few,
		Many,
		Plural
	}

    public enum eTransTag_Input { Any, PC, Touch, VR, XBox, PS4, Controller }
    
    public enum eSpreadsheetUpdateMode
    {
        None = 0,
        Replace = 1,
        Merge = 2,
        AddNewTerms = 3,
    }
}
