/*
 * Lets the player choose a language and country. The language dropdown updates the screen text
 * live. The start button stores the chosen label and country in static fields, sets the
 * "langrequested" preference, and reopens the matching registration screen or switches to
 * StateHome. StateHome.PreHomeDataLoad later reads those statics.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace Drarelin
{
    public class StateLangSelect : GameState
    {
        LangService langService;
        LangSelectScreen langSelectScreen;
        /// <summary>
        /// Empty means nothing chosen; PreHomeDataLoad applies a non-empty label and then empties
        /// it.
        /// </summary>
        public static string langLabel = string.Empty;
        /// <summary>
        /// -1 means no country chosen; otherwise it holds the country dropdown index.
        /// </summary>
        public static int country = -1;
	// bool when we go back in register screen
	bool comingFromRegistrationScreen = false;

        public StateLangSelect(): base()
        {
        }

        public override void Initialize()
        {
            base.Initialize();
		// we come to popup register
            if(args != null && args.Length>0)
		    comingFromRegistrationScreen = true;
            // Any state argument marks a return from registration; the dropdown and button
            // listeners are removed in Destroy.
            langService = game.services.GetService<LangService>(true);

            langSelectScreen = game.uiManager.CreateScreen<LangSelectScreen>("LangSelectScreen", false);
            langSelectScreen.startButton.onClick.AddListener(OnDoneSelect);
            langSelectScreen.languageDropDown.onValueChanged.AddListener(OnLocChange);

		//reset language informations here
		langLabel = string.Empty;
		// Both statics are reset on each entry, so only a choice made on this visit reaches
		// PreHomeDataLoad.
		country = -1;
        }

        void OnDoneSelect()
        {
            langLabel = langSelectScreen.GetSelectedLangLabel();
            langService.SetCurrentLanguageByLabel( langLabel );

            // The raw dropdown index is stored and passed on as the country, with no mapping.
            country =  langSelectScreen.countryDropDown.value;

            langService.SetCurrentCountry(country);

            game.uiManager.KillScreen();

            // Read by StateInit on the next boot to skip this screen.
            UnityEngine.PlayerPrefs.SetInt("langrequested", 1);

            if ( comingFromRegistrationScreen )
            {
                // Each game type maps to its own registration prefab; a type outside these three
                // creates no screen.
                switch (game.gameSettings.gameType ) {
                    case GameType.DRARELIN: game.uiManager.CreateScreen<UIRegister>("Register" , true); break;
                    case GameType.DRARELIN_B2B: game.uiManager.CreateScreen<UIRegister>("Register_B2B", true); break;
                    case GameType.DRARELIN_PARK: game.uiManager.CreateScreen<UIRegister>("Register_Park", true); break;
                }
			}
			else
			{
				game.SwitchToState<StateHome>();
			}
		}

        public override void Destroy()
        {
            if (langSelectScreen != null)
            {
                langSelectScreen.startButton.onClick.RemoveListener(OnDoneSelect);

                langSelectScreen.languageDropDown.onValueChanged.RemoveListener(OnLocChange);
            }

            base.Destroy();
        }

        void OnLocChange(int value)
        {

            // The value argument is not used; the label is read back from the screen, applied at
            // once, and the title and button are retranslated into it.
            langLabel = langSelectScreen.GetSelectedLangLabel();
            langService.SetCurrentLanguageByLabel(langLabel); 

		    langSelectScreen.titleMesh.text = LangStringExtensions.Translate("lang.select");
		    langSelectScreen.startButtonText.text = LangStringExtensions.Translate("btn_start");

        }

    }
}
