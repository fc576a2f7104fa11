using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using UnityEngine;

namespace Drarelin
{
	/// <summary>
	/// Current language and country, and the translations of the text keys.
	/// Languages and countries come from the game data (GameDataManager). Translations are one JSON
	/// object { "key": { "codeISO": "text", ... }, ... }: the one shipped in
	/// Resources/lang/localization, with the copy last fetched from the back office
	/// (localization/getLocalizationData, kept in the data folder) over it. The chosen language
	/// and country are kept in PlayerPrefs.
	/// </summary>
	public class LangService : Service
	{
		public static LangService instance;

		public static string shippedTranslationsPath = "lang/localization";
		public static string cacheFileName = "localizationcache.json";
		static string LANGUAGE_KEY = "LangService.languageId";
		static string COUNTRY_KEY = "LangService.countryId";

		public SignalDispatcher OnAnyLocalizationChange = new SignalDispatcher();
		public SignalDispatcher OnLanguageChange = new SignalDispatcher();
		public SignalDispatcher OnCountryChange = new SignalDispatcher();

		public Language currentLanguage;
		public Country currentCountry;
		public int currentLanguageId = -1;
		public int currentCountryId = -1;

		Dictionary<string, Dictionary<string, string>> translations = new Dictionary<string, Dictionary<string, string>>();

		public LangService(ServiceManager serviceManager) : base(serviceManager)
		{
			name = ServiceNames.Lang;
			instance = this;
		}

		public override void Initialize()
		{
			name = ServiceNames.Lang;
			base.Initialize();
			// Translations are usable from the start; GameDataManager needs the GameController.
			if (GameController.instance != null)
				UpdateDictionaries();
		}

		static string CachePath
		{
			get { return Path.Combine(Application.persistentDataPath, cacheFileName); }
		}

		List<Language> Languages
		{
			get
			{
				GameData data = GameDataManager.instance.gameData;
				return data != null && data.languages != null ? data.languages : new List<Language>();
			}
		}

		List<Country> Countries
		{
			get
			{
				GameData data = GameDataManager.instance.gameData;
				return data != null && data.countries != null ? data.countries : new List<Country>();
			}
		}

		/// <summary>
		/// Reloads the translations and picks the current language and country again from the game
		/// data: the saved choices, else the first of each list.
		/// </summary>
		public void UpdateDictionaries()
		{
			translations = LoadTranslations();

			int languageId = PlayerPrefs.GetInt(LANGUAGE_KEY, currentLanguageId);
			List<Language> languages = Languages;
			currentLanguage = languages.Find(l => l.id == languageId);
			if (currentLanguage == null && languages.Count > 0)
				currentLanguage = languages[0];
			currentLanguageId = currentLanguage != null ? currentLanguage.id : -1;

			int countryId = PlayerPrefs.GetInt(COUNTRY_KEY, currentCountryId);
			List<Country> countries = Countries;
			currentCountry = countries.Find(c => c.id == countryId);
			if (currentCountry == null && countries.Count > 0)
				currentCountry = countries[0];
			currentCountryId = currentCountry != null ? currentCountry.id : -1;
		}

		/// <summary>
		/// The shipped translations, with the ones last fetched from the back office over them.
		/// </summary>
		Dictionary<string, Dictionary<string, string>> LoadTranslations()
		{
			Dictionary<string, Dictionary<string, string>> result = new Dictionary<string, Dictionary<string, string>>(), read;
			TextAsset shipped = Resources.Load<TextAsset>(shippedTranslationsPath);
			if (shipped != null && TryParse(shipped.text, out read))
				result = read;
			try
			{
				if (File.Exists(CachePath) && TryParse(File.ReadAllText(CachePath), out read))
					foreach (KeyValuePair<string, Dictionary<string, string>> entry in read) result[entry.Key] = entry.Value;
			}
			catch (Exception e)
			{
				Debug.LogError("[LangService] couldn't read " + CachePath + " : " + e.Message);
			}

			if (result.Count == 0)
				Debug.LogWarning("[LangService] no translations found.");
			return result;
		}

		static bool TryParse(string json, out Dictionary<string, Dictionary<string, string>> result)
		{
			result = null;
			try
			{
				result = JsonConvert.DeserializeObject<Dictionary<string, Dictionary<string, string>>>(json);
			}
			catch (Exception e)
			{
				Debug.LogError("[LangService] couldn't parse translations : " + e.Message);
			}
			return result != null;
		}

		/// <summary>
		/// The text of key in the current language; false when there is none.
		/// </summary>
		public bool TryTranslate(string key, out string text)
		{
			text = null;
			Dictionary<string, string> texts;
			if (currentLanguage == null || string.IsNullOrEmpty(currentLanguage.codeISO))
				return false;
			return translations.TryGetValue(key, out texts) && texts != null
				&& texts.TryGetValue(currentLanguage.codeISO, out text) && text != null;
		}

		/// <summary>
		/// Selects the language whose label matches. An unknown label changes nothing.
		/// </summary>
		public void SetCurrentLanguageByLabel(string label)
		{
			Language language = Languages.Find(l => l.label == label);
			if (language == null)
			{
				Debug.LogWarning("[LangService] no language labelled " + label);
				return;
			}
			currentLanguage = language;
			currentLanguageId = language.id;
			PlayerPrefs.SetInt(LANGUAGE_KEY, currentLanguageId);
			PlayerPrefs.Save();

			OnLanguageChange.Dispatch();
			OnAnyLocalizationChange.Dispatch();
		}

		/// <summary>
		/// Selects a country by its index in the game data's country list (the order the
		/// language screen's dropdown shows). An index out of the list changes nothing.
		/// </summary>
		public void SetCurrentCountry(int countryIndex)
		{
			List<Country> countries = Countries;
			if (countryIndex < 0 || countryIndex >= countries.Count)
			{
				Debug.LogWarning("[LangService] no country at index " + countryIndex);
				return;
			}
			currentCountry = countries[countryIndex];
			currentCountryId = currentCountry.id;
			PlayerPrefs.SetInt(COUNTRY_KEY, currentCountryId);
			PlayerPrefs.Save();

			OnCountryChange.Dispatch();
			OnAnyLocalizationChange.Dispatch();
		}

		/// <summary>
		/// Tells every listener that language and country are (re)loaded.
		/// </summary>
		public void BroadCastLanguageLoad()
		{
			OnLanguageChange.Dispatch();
			OnCountryChange.Dispatch();
			OnAnyLocalizationChange.Dispatch();
		}

		/// <summary>
		/// Fetches the translations from the back office and keeps them in the data folder; the next
		/// UpdateDictionaries uses them. onDone gets false when the request or its JSON failed.
		/// </summary>
		public IEnumerator ForceGoogleSyncOfSources(Action<bool> onDone, Action<float> onProgress)
		{
			WWW www = new WWW(DataBaseWeblink.returnValue(WWWAPILang.getLocalizationData, true));
			while (!www.isDone)
			{
				if (onProgress != null) onProgress(0.5f + www.progress / 2f);
				yield return null;
			}

			Dictionary<string, Dictionary<string, string>> fetched;
			bool success = string.IsNullOrEmpty(www.error) && TryParse(www.text, out fetched);
			if (success)
			{
				try
				{
					File.WriteAllText(CachePath, www.text);
				}
				catch (Exception e)
				{
					Debug.LogError("[LangService] couldn't write " + CachePath + " : " + e.Message);
					success = false;
				}
			}
			else
			{
				Debug.LogWarning("[LangService] translations sync failed : " + www.error);
			}

			if (onDone != null) onDone(success);
		}

		public override void Destroy()
		{
			if (instance == this)
				instance = null;
			base.Destroy();
		}
	}
}
