/*
 * Fills both dropdowns from the game data's language and country lists and selects the entries
 * whose ids match LangService's current ids. It then translates the title and the start button.
 * The lists are kept as they come from the game data, so dropdown index i stays list index i, and
 * GetSelectedLangLabel relies on that to map the selection back.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine.UI;

namespace Drarelin {
	/// <summary>
	/// Language and country picker: the dropdowns list the game data's languages and countries in
	/// their order, starting on the current ones.
	/// </summary>
	public class LangSelectScreen : UIScreen {
		public TextMeshProUGUI titleMesh;
		public TMP_Dropdown languageDropDown;
		public TMP_Dropdown countryDropDown;
		public Button startButton;
		public TextMeshProUGUI startButtonText;

		protected List<Language> languages = new List<Language>();
		protected List<Country> countries = new List<Country>();

		public override void Awake() {
			base.Awake();
			// Without GameDataManager or its data, both lists stay empty and the dropdowns get no
			// options.
			GameData data = GameDataManager.instance != null ? GameDataManager.instance.gameData : null;
			if (data != null) {
				languages = data.languages;
				countries = data.countries;
			}
			List<string> labels = new List<string>();
			int current = 0;
			// -1 is used when there is no LangService. If no entry's id matches, current stays 0
			// and the first entry is selected.
			int currentId = LangService.instance != null ? LangService.instance.currentLanguageId : -1;
			for (int i = 0; i < languages.Count; i++) {
				labels.Add(languages[i].label);
				// If several entries share the id, the last one is the one selected.
				if (languages[i].id == currentId) current = i;
			}
			languageDropDown.ClearOptions();
			languageDropDown.AddOptions(labels);
			languageDropDown.value = current;

			labels = new List<string>();
			current = 0;
			int countryId = LangService.instance != null ? LangService.instance.currentCountryId : -1;
			for (int i = 0; i < countries.Count; i++) {
				labels.Add(countries[i].label);
				if (countries[i].id == countryId) current = i;
			}
			countryDropDown.ClearOptions();
			countryDropDown.AddOptions(labels);
			countryDropDown.value = current;

			titleMesh.text = LangStringExtensions.Translate("lang.select");
			startButtonText.text = LangStringExtensions.Translate("btn_start");
		}

		/// <summary>
		/// The label of the picked language, empty when there is none.
		/// </summary>
		public string GetSelectedLangLabel() {
			int i = languageDropDown.value;
			// Guards against an index outside the list, as with an empty list.
			return (i >= 0 && i < languages.Count) ? languages[i].label : string.Empty;
		}
	}
}
