/*
 * Runs the game's slide-out menu, the craving button and the coin counter. The menu button and
 * outside taps toggle the panel: Open and Close flip the game's freeze and menu flags, then start
 * a coroutine that slides the panel's anchored x between 0 (closed) and minus its width (open).
 * Unless the park variant is running, the craving control's state and timer events drive the big
 * button's sprite, label, arc and colour. Coin increments from CoinService are queued and drained
 * frame by frame in Update, so the displayed total rises smoothly. Start subscribes every listener
 * and OnDestroy removes them under the same conditions.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

using HedgehogTeam.EasyTouch;

namespace Drarelin {
	public class UIMenu : UIHandler {
		public Gradient timerColors;
		public Button menuBtn;
		public RectTransform menuPanel;
		public RectTransform imageProfileRect;
		public Image menuIcon;
		public Sprite menuON;
		public Sprite menuOFF;

		public CircleArcUI bigButtonTimer;
		public Button craquageButton;
		public TextMeshProUGUI craquageButtonLabel;
		public string craquageText1 = "menu.craquage1"; // crave
		public string craquageText2 = "menu.craquage2"; // done
		public Sprite spriteBtnCraquage1;
		public Sprite spriteBtnCraquage2;
		public Sprite spriteBtnCraquage3;

		public Text coinCount;
		public Text coinRateText;

		/// <summary>
		/// Pending coin increments as parallel lists: incList holds the part of each increment not
		/// yet shown, and incListInit holds its full size, which Update also uses as a per-second
		/// rate, so each increment takes about one second to appear.
		/// </summary>
		private List<double> incList = new List<double>();
		private List<double> incListInit = new List<double>();
		private double coinPerSecond;
		/// <summary>
		/// The displayed coin total, which trails the service's count by whatever is still pending
		/// in incList.
		/// </summary>
		private double initCount;

		public Button btnProfil;
		public Button btnSuccess;
		public Button btnProgress;
		public Button btnFriends;
		public Button btnSettings;
		public Button btnCredits;
		public Button btnDisconnect;
		public Button btnHelp;

		public GameObject creditsContainer;

		protected List<Button> buttons; // references all buttons for easy removal of listeners on destroy

		private bool isColorSet = false; // prevents the color from being set again

		/// <summary>
		/// deployingMenu is true while TweenMenu runs, and deployedMenu is true once the panel has
		/// finished opening.
		/// </summary>
		protected bool deployingMenu { get; set; }
		protected bool deployedMenu { get; set; }

		protected CoinService coinService;

		/// <summary>
		/// The running tween, kept so that ResetMenuTween can stop it before another tween starts.
		/// </summary>
		private IEnumerator menuTweenRef;

		/// <summary>
		/// Other state values leave the button as it is; when a MarkedTranslatable is present, it
		/// also receives the key alongside the translated text.
		/// </summary>
		public void SetCraquageState(CravingState state) {
			var labelTranslatable = craquageButtonLabel.GetComponent<MarkedTranslatable>();
			switch(state) {
				case CravingState.IDLE:
					craquageButton.image.overrideSprite = spriteBtnCraquage1; // crave
					craquageButtonLabel.text = craquageText1.Translate();
					if(labelTranslatable != null) labelTranslatable.Translate(craquageText1);
					break;
				case CravingState.CRAVING:
					craquageButton.image.overrideSprite = spriteBtnCraquage2; // done
					craquageButtonLabel.text = craquageText2.Translate();
					if(labelTranslatable != null) labelTranslatable.Translate(craquageText2);
					break;
			}
		}

		// Event is fired by GameController
		private void OnCraquageStateChange() {
			if(GameController.instance.cravingControl != null) {
				SetCraquageState(GameController.instance.cravingControl.GetState());
			}
		}

		// Event is fired by craving control
		private void OnCraquageTimer() {
			// The arc gets a clamped copy of the timer, while the gradient is sampled with the raw
			// value.
			float timer = (float) game.cravingControl.GetNormalizedTimer();
			SetTimerValue(timer);
			bigButtonTimer.color = timerColors.Evaluate(timer);
		}

		void Start() {
			menuBtn.onClick.AddListener(OnMenuButton);

			// listen to tap events
			EasyTouch.On_SimpleTap += EasyTouch_On_SimpleTap;

			buttons = new List<Button>();

			// to force a smaller menu on iphone5
			if(game.uiManager.GetScreenRatio() <= 0.5f)
			{
				// This narrows the panel by 110 before any tween runs, and TweenMenu takes the
				// panel's open position from this width.
				Vector2 pos = menuPanel.sizeDelta;
				pos.x -= 110f;
				menuPanel.sizeDelta = pos;

				Vector2 pos2 = imageProfileRect.anchoredPosition;
				pos2.y -= 20f;
				imageProfileRect.anchoredPosition = pos2;
			}

			// initialize buttons
			buttons.Add(btnProfil);
			btnProfil.onClick.AddListener(OnBtnProfile);

			buttons.Add(btnSuccess);
			btnSuccess.onClick.AddListener(OnBtnSuccess);

			buttons.Add(btnProgress);
			btnProgress.onClick.AddListener(OnBtnProgress);

			buttons.Add(btnFriends);
			btnFriends.onClick.AddListener(OnBtnFriends);

			buttons.Add(btnSettings);
			btnSettings.onClick.AddListener(OnBtnSettings);

			buttons.Add(btnCredits);
			btnCredits.onClick.AddListener(OnBtnCredits);

			buttons.Add(btnDisconnect);
			btnDisconnect.onClick.AddListener(OnBtnDisconnect);

			buttons.Add(btnHelp);
			btnHelp.onClick.AddListener(OnBtnHelp);

			// the park variant doesn't have the craquage button
			if(game.gameSettings.gameType != GameType.DRARELIN_PARK) {
				// The craving listeners are registered only here, and OnDestroy removes them under
				// the same game-type test.
				craquageButton.onClick.AddListener(OnBtnCraquage);
				
				SetCraquageState(CravingState.IDLE);
				game.cravingControl.OnCraquageStateChange.AddEventListener(OnCraquageStateChange);
				game.cravingControl.OnCraquageTimer.AddEventListener(OnCraquageTimer);
				
				buttons.Add(craquageButton); // references the craquage button into a list
			} else {
				craquageButton.gameObject.SetActive(false);				
			}
			
			coinService = GameController.instance.services.GetService<CoinService>(true);
			coinService.OnCountUpdate += OnCoinCountChange;
			// This is called after subscribing, so any count update it raises reaches
			// OnCoinCountChange while initCount is still zero, which takes the snap branch.
			coinService.ForceCountUpdate();

			SetTimerValue(0);

			// A language change re-applies the craving state so that the button label is
			// translated again.
			LangService.instance.OnAnyLocalizationChange.AddEventListener(OnLocChange);
		}

		private void OnLocChange() {
			OnCraquageStateChange(); // in case action button changes
		}

		void SetProfileImageColor() {
			// The colour is computed only once, on the first Open, so later hue changes are not
			// shown.
			if(isColorSet) { return; }

			GameObject imageProfilPatch = GameObject.Find("ImageProfilPatch");
			float profileHue = game.playerProfileService.profileData.drarelinHue;
			// ugly work around to access material's public properties
			var materialSat = DrarelinController.instance.drarelinMaterial.GetFloat("_sat");
			// Hue comes from the profile, saturation is read from the drarelin material's _sat
			// property, and value is fixed at 1.
			imageProfilPatch.GetComponent<Image>().color = Color.HSVToRGB(profileHue, materialSat, 1);
			isColorSet = true;
		}

#region button actions

		void OnBtnHelp() {
			// The tutorial document is chosen by game type and then handed to the platform's URL
			// handler.
			string tuto = string.Empty;
			switch(game.gameSettings.gameType) {
				case GameType.DRARELIN :
					tuto = "https://tutorials.example/app-alpha/DrarelinAlpha_TutoPDF_170711.pdf";
					break;
				case GameType.DRARELIN_PARK :
					tuto = "https://tutorials.example/app-alpha/DrarelinParkAlpha_TutoPDF_170711.pdf";
					break;
			}
			Application.OpenURL(tuto);
		}

		void OnBtnProfile() {
			game.uiManager.CreateScreen<UIProfile>();
			AnalyticsManager.SendPageView("", "Profile");
		}

		void OnBtnProgress(){
			game.uiManager.CreateScreen<UIProgressScreen>();
			AnalyticsManager.SendPageView("", "Progress");
		}
		void OnBtnSuccess(){
			game.uiManager.CreateScreen<UISuccessScreen>();
			AnalyticsManager.SendPageView("", "Success");
		}

		void OnBtnSettings(){
			game.uiManager.CreateScreen<UISettings>(); 
			AnalyticsManager.SendPageView("", "Settings");
		}

		void OnBtnFriends() {
			uiManager.CreateScreen<UIFriendsMenu>();
			AnalyticsManager.SendPageView("", "Friends");
		}

		void OnBtnCredits() {
			// The menu closes first, and then a copy of creditsContainer is spawned at the
			// template's own position and rotation.
			game.uiManager.ExitMenu();
			Instantiate(creditsContainer, creditsContainer.transform.position, creditsContainer.transform.rotation);
			AnalyticsManager.SendPageView("", "Credits");
		}


		void OnBtnDisconnect() {
			UIPopupData pd = new UIPopupData();

			pd.title = ("pop.deco.title").Translate();
			pd.message = ("pop.deco.desc").Translate();
			pd.btn1Label = ("pop.deco.btn.deco").Translate();
			pd.btn2Label = ("pop.accountdelete.cancel").Translate();
			// Only the first button gets an action; closeAfterAction dismisses the popup after it.
			pd.btn1Action = OnDisconnectConfirmed;
			pd.closeAfterAction = true;

			game.uiManager.popupManager.EnqueuePopup(pd);
		}

		void OnDisconnectConfirmed(UIPopupData pd) {
			game.uiManager.ExitMenu();
			game.Disconnect();
		}

#endregion // button actions
		
		protected void OnBtnCraquage() {
			// The menu is exited before the press is forwarded to the craving control.
			game.uiManager.ExitMenu();			
			game.cravingControl.OnMenuBigButton();
		}

		// Request a value in the range 0-1
		public void SetTimerValue(float value) {
			bigButtonTimer.arcLength = Mathf.Clamp01(value); // Clamp just in case
			bigButtonTimer.UpdateDisplay();
		}

		public void Update() {

			// This runs every frame: the label is 72 for language id 1 and 60 otherwise.
			if(game.services.GetService<LangService>(true).currentLanguageId != 1) {
				craquageButtonLabel.fontSize = 60;
			} else {
				craquageButtonLabel.fontSize = 72;
			}

		// coins
			coinPerSecond = 0;
			bool show = true;
			// The rate sums GetActivityRI over unlocked managers only, and the rate text is hidden
			// if any manager has a non-null behaviour.
			foreach(ActivityManager am in ActivityManager.activityManagerList.Values)
			{
				if(!am.isLocked)
				{
					coinPerSecond += am.activityService.GetActivityRI();
				}
				if(am.behaviour != null)
				{
					show = false;
				}
			}
			coinRateText.text = NumberFormat.formatBigNumber(coinPerSecond, 2, 3) + "$/sec";
			coinRateText.gameObject.SetActive(show);

			double inc = 0;
			int i = 0;
			// i advances only when an entry survives, because RemoveAt shifts the next entry into
			// slot i. Example: with 3 remaining, a rate of 50 and deltaTime 0.1, tmp is 3 - 5 =
			// -2, so the last 3 is added and the entry is dropped, which makes the shown total
			// equal exactly 50.
			while(i < incListInit.Count) {
				double tmp = incList[i] - incListInit[i] * Time.deltaTime;
				if(tmp <= 0)
				{
					inc += incList[i];
					incList.RemoveAt(i);
					incListInit.RemoveAt(i);
				}
				else
				{
					inc += incListInit[i]*Time.deltaTime;
					incList[i] -= incListInit[i] * Time.deltaTime;
					i++;
				}
			}
			initCount += inc;

			string coinString = NumberFormat.formatBigNumber(initCount, 3, 3) + "$";
			// The Text is assigned only when the formatted string changes, not on every frame.
			if(coinCount.text != coinString) {
				coinCount.text = coinString;
			}
		}

		protected void OnCoinCountChange(double count, double inc, CountUpdateType type, ActivityName sourceActivity)
		{
			// On the first update, or when the count drops, the display snaps straight to count
			// and inc is not queued.
			if(initCount == 0 || count < initCount) {
				initCount = count;
				coinCount.text = NumberFormat.formatBigNumber(count, 3, 3) + "$";
				return;
			}

			// If the backlog exceeds 30 entries, or exceeds 10 while the oldest entry has not
			// drained at all, the queue is discarded and the display snaps to count.
			if(incList.Count > 30 || (incList.Count > 10 && incList[0] == incListInit[0]))
			{
				double sum = 0;
				for(int i = 0; i < incListInit.Count; i++) {
					sum += incList[i];
				}
				incList.Clear();
				incListInit.Clear();
				initCount = count;
				coinCount.text = NumberFormat.formatBigNumber(initCount, 3, 3) + "$";
				return;
			}

			// The same value goes into both lists: one copy to be drained, the other to set the
			// drain rate.
			incList.Add(inc);
			incListInit.Add(inc);
		}

		private void EasyTouch_On_SimpleTap(Gesture gesture) {

			// Only a tap off the GUI, while the menu is fully open and not moving, closes it, and
			// no close sound is played on this path.
			if(!gesture.isOverGui && !deployingMenu && deployedMenu) {
				ResetMenuTween();
				StartCoroutine(menuTweenRef = TweenMenu(true, 0.5f));
			}
		}

		// Stop current tween immediately and resets some game state elements
		private void ResetMenuTween() {
			// These are toggles, not assignments, so the game flags stay in step only while every
			// opening reset is paired with exactly one closing reset.
			game.freezGame = !game.freezGame;
			game.menuOpen = !game.menuOpen;

			if(menuTweenRef != null) {
				StopCoroutine(menuTweenRef);
				// After an interrupted tween, deployedMenu is rebuilt from the panel position: any
				// x other than 0 counts as open.
				deployedMenu = (menuPanel.anchoredPosition.x != 0);
			}

			deployingMenu = false;
		}

		void OnMenuButton() {
			game.audioManager.PlaySound(SoundName.BTN_MENU_DOWN);
			// ToggleMenu is handed to the tutorial system as the callback rather than being called
			// directly.
			game.tutorial.TriggerTutorial(TutoElementType.MENU_BUTTON_FIRST_CLICK, ToggleMenu);
		}
		void ToggleMenu()
		{
			// Presses are ignored while a tween is running.
			if(deployingMenu) {
				return;
			}

			if(!deployedMenu) {
				Open();
			} else {
				Close();
			}
		}

		public void Open() {
			SetProfileImageColor();
			game.audioManager.PlaySound(SoundName.APPARITION_MENU);
			ResetMenuTween();
			StartCoroutine(menuTweenRef = TweenMenu(false, 0.5f));
		}

		public void Close() {
			game.audioManager.PlaySound(SoundName.DISPARITION_MENU);
			ResetMenuTween();
			StartCoroutine(menuTweenRef = TweenMenu(true, 0.5f));
		}

		/// <summary>
		/// Realtime is used, so the slide ignores Time.timeScale. Example: opening a 600-wide panel
		/// from x 0 lerps toward -600 with an eased t.
		/// </summary>
		private IEnumerator TweenMenu(bool tweenIn = false, float duration = 0.5f) {

			deployingMenu = true;

			if(tweenIn) {
				menuIcon.sprite = menuOFF;
			} else {
				menuIcon.sprite = menuON;
			}

			Vector2 startPos = menuPanel.anchoredPosition;
			Vector2 lerpPos = Vector2.zero;

			// Closing aims at x 0; opening aims at minus the current panel width.
			Vector2 targetPos = new Vector2(tweenIn ? 0 : - menuPanel.sizeDelta.x, 0);

			float startTime = Time.realtimeSinceStartup;
			while(Time.realtimeSinceStartup - startTime < duration) {
				float t = (Time.realtimeSinceStartup - startTime) / duration;
				t = Mathf.Clamp01(t); // safety
				t = (float) Easing.CubicEaseOut(t, 0, 1, 1);
				lerpPos = Vector2.Lerp(startPos, targetPos, t);
				menuPanel.anchoredPosition = lerpPos;
				yield return null;
			}

			// Safety
			menuPanel.anchoredPosition = targetPos; // ends exactly at the target final position
			deployingMenu = false;
			// The flags are set only after the final snap, so a stopped coroutine leaves them for
			// ResetMenuTween to repair.
			deployedMenu = !tweenIn;

		}

		private void OnDestroy() {
			if(LangService.instance != null) {
				LangService.instance.OnAnyLocalizationChange.RemoveEventListener(OnLocChange);
			}

			// Remove listeners from the buttons
			if(buttons != null) {
				foreach(Button btn in buttons) {
					btn.onClick.RemoveAllListeners(); // same as removing this UI Handler's listeners actually
				}
			}

			// This is called on every variant because the park variant never adds the button to
			// buttons.
			craquageButton.onClick.RemoveAllListeners();

			// This mirrors the test in Start, because only non-park games subscribed to the
			// craving events.
			if(game.gameSettings.gameType != GameType.DRARELIN_PARK) {
				game.cravingControl.OnCraquageStateChange.RemoveEventListener(OnCraquageStateChange);
				game.cravingControl.OnCraquageTimer.RemoveEventListener(OnCraquageTimer);
			}

			// Stop listening to events
			if(coinService != null) {
				coinService.OnCountUpdate -= OnCoinCountChange;
			}

			// cleanup coroutines
			StopAllCoroutines();

			// Direct listeners
			EasyTouch.On_SimpleTap -= EasyTouch_On_SimpleTap;
			// The menu button was subscribed in Start but was not added to buttons, so it is
			// cleared separately here.
			menuBtn.onClick.RemoveAllListeners();
		}
	}
}
