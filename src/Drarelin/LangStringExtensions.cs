using System.Collections.Generic;
using UnityEngine;

namespace Drarelin
{
	/// <summary>
	/// "key".Translate(): the key's text in the current language (LangService). Without one, KEY
	/// and WARNING give the key itself (WARNING also logs it, once per key) and NULL gives null.
	/// </summary>
	public static class LangStringExtensions
	{
		static HashSet<string> warned = new HashSet<string>();

		public static string Translate(this string key, TranslationFailDefault failDefault = TranslationFailDefault.KEY)
		{
			string text;
			if (!string.IsNullOrEmpty(key) && LangService.instance != null && LangService.instance.TryTranslate(key, out text))
				return text;

			switch (failDefault)
			{
				case TranslationFailDefault.NULL:
					return null;
				case TranslationFailDefault.WARNING:
					if (key != null && warned.Add(key))
						Debug.LogWarning("[Lang] no translation for \"" + key + "\"");
					return key;
				default:
					return key;
			}
		}
	}
}
