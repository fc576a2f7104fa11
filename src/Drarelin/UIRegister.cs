/*
 * Runs a paged registration flow. Start gathers every form element from all pages into name-keyed
 * dictionaries, caches the fields it later reads, and opens page 0. The Next button validates the
 * current page's form through a coroutine. A failure scrolls to the first field showing an error;
 * a success moves to the following page or, on a final page, starts registration. Registration
 * checks the network, writes the answers into the player profile and saves it, sends them to the
 * online service and, on success, stores the login cookie and enters the home state. In
 * DRARELIN_B2B the username, password and mail fields are never looked up and stay null, so the
 * code that reads them is guarded by the same game type check or a null check.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

namespace Drarelin {
	/// <summary>
	/// Multi-page sign-up screen. Pages are shown one at a time in array order, and only the
	/// test-results page, or the customization page in DRARELIN_PARK, ends the flow and triggers
	/// registration.
	/// </summary>
	public class UIRegister : UIScreen {
		/// <summary>
		/// Set in Awake and cleared in OnDestroy, so it is null whenever no register screen exists.
		/// </summary>
		public static UIRegister instance;
		public enum UIRegisterPageType {
			ID,Q1,
			TEST_INTRO,TEST_Q1,TEST_Q2,TEST_Q3,TEST_Q4,TEST_Q5,TEST_Q6,TEST_RESULTS,
			CUSTOMIZATION,
			AVAILABILITY,DIFFICULTY
		};
		[Serializable]
		public class UIRegisterPage {
			public UIRegisterPageType pageType;
			public int index;
			public Image breadCrumb;
			public RectTransform contentPage;
			public UIFormBase form;
		}
		public RectTransform header;
		public UIRegister.UIRegisterPage[] pages;
		/// <summary>
		/// Index into pages of the page now on screen; only StartPage writes it.
		/// </summary>
		protected int pageIndex;
		protected OnlineService onlineService;
		public RegisterValues values = new RegisterValues();
		public GameObject datePickerPrefab;
		public VerticalSizeForce verticalSizeForce;
		public ScrollRect mainScroll;

		/// <summary>
		/// Name-keyed lookups filled once in Start from every page's form. Element names must be
		/// unique across all pages, because Dictionary.Add throws on a repeated key.
		/// </summary>
		private Dictionary<string, UIElementInput> formInputs;
		private Dictionary<string, UIElementInputIcon> formIconInputs;
		private Dictionary<string, UIElementDate> formDates;
		private Dictionary<string, UIElementToggle> formToggles;
		private Dictionary<string, UIElementToggleGroup> formToggleGroups;
		private Dictionary<string, UIElementToggleMultiple> formMultiples;
		private Dictionary<string, UIElementEmbedInput> formEmbedInputs;

		private UIElementInput username;
		private UIElementInput password;
		private UIElementInput password_check;
		private UIElementDate date;
		private UIElementInput mail;
		private UIElementInput pseudo;
		private UIElementDate dob;
		private UIElementToggleGroup gender;
		private UIElementToggle tos;
		private bool checkedOnlineOnce;

		public override void Awake() {
			base.Awake();
			this.onlineService = game.services.GetService<OnlineService>();
			instance = this;
		}
		public override void Start() {
			if (game.gameSettings.gameType == GameType.DRARELIN) Debug.Log("REGISTER - DRARELIN");
			if (game.gameSettings.gameType == GameType.DRARELIN_PARK) Debug.Log("REGISTER - PARK");
			// The overlay stays hidden until a date picker is opened.
			overlay.gameObject.SetActive(false);
			game.uiManager.ShowBackground();

			this.formInputs = new Dictionary<string, UIElementInput>();
			this.formIconInputs = new Dictionary<string, UIElementInputIcon>();
			this.formDates = new Dictionary<string, UIElementDate>();
			this.formToggles = new Dictionary<string, UIElementToggle>();
			this.formToggleGroups = new Dictionary<string, UIElementToggleGroup>();
			this.formMultiples = new Dictionary<string, UIElementToggleMultiple>();
			this.formEmbedInputs = new Dictionary<string, UIElementEmbedInput>();
			foreach (UIRegisterPage p in pages) {
				if (p.form != null) {
					// Every page's form reports its changes and button presses back to this
					// screen, so one pair of handlers serves all pages.
					p.form.onUIelementChange += OnFormElementChange;
					p.form.onButtonPressed += OnFormButton;
					// Register forms build their elements first, so the loop below finds them in
					// formFactory.
					if (p.form as UIRegisterFormBase) {
						(p.form as UIRegisterFormBase).CreateForm(this);
					}
					// Each element goes into the first dictionary whose type test passes; elements
					// of any other type are not indexed.
					foreach (UIElementBase element in p.form.formFactory.elements) {
						if (element as UIElementInput) {
							UIElementInput e = element as UIElementInput;
							this.formInputs.Add(e.name, e);
						} else if (element as UIElementDate) {
							UIElementDate e = element as UIElementDate;
							this.formDates.Add(e.name, e);
						} else if (element as UIElementInputIcon) {
							UIElementInputIcon e = element as UIElementInputIcon;
							this.formIconInputs.Add(e.name, e);
						} else if (element as UIElementToggle) {
							UIElementToggle e = element as UIElementToggle;
							this.formToggles.Add(e.name, e);
						} else if (element as UIElementToggleGroup) {
							UIElementToggleGroup e = element as UIElementToggleGroup;
							this.formToggleGroups.Add(e.name, e);
						} else if (element as UIElementToggleMultiple) {
							UIElementToggleMultiple e = element as UIElementToggleMultiple;
							this.formMultiples.Add(e.name, e);
						} else if (element as UIElementEmbedInput) {
							UIElementEmbedInput e = element as UIElementEmbedInput;
							this.formEmbedInputs.Add(e.name, e);
						} 
					}
				}
			}
			// Outside B2B these keys must exist or the indexer throws KeyNotFoundException; in B2B
			// the fields stay null.
			if(game.gameSettings.gameType != GameType.DRARELIN_B2B)
			{
				username = formInputs["username"];
				password = formInputs["password"];
				password_check = formInputs["password_check"];
             
				mail = formInputs["mail"];
                
			}
		
			// The dob, pseudo and gender elements are looked up in every game type, so every setup
			// must provide them.
			date = formDates["dob"];
			pseudo = formInputs["pseudo"];
			gender = formToggleGroups["gender"];
			// The date field's calendar button opens the date picker popup for that field.
			date.calendarButton.onClick.AddListener(delegate { PickDate(date); });
			base.Start();
			// base.Start runs before the first page is shown.
			StartPage(0);
		}

		/// <summary>
		/// Turns off every breadcrumb shadow, then turns on only the target page's shadow, adding
		/// one with a (10, -10) offset if it is missing. It shows that page's content and form and
		/// hides the others; a non-current page with no contentPage is left as it is.
		/// </summary>
		private void StartPage(int pageIndex) {
			foreach (UIRegisterPage p in pages) {
				Shadow s = p.breadCrumb.GetComponent<Shadow>();
				if (s != null) {
					s.enabled = false;
				}
			}
			for (int i = 0; i < pages.Length; i++) {
				UIRegisterPage p = pages[i];
				Shadow s = p.breadCrumb.GetComponent<Shadow>();
				if (i == pageIndex) {
					if (s == null) {
						s = p.breadCrumb.gameObject.AddComponent<Shadow>();
						s.effectDistance = new Vector2(10f, -10f);
					}
					s.enabled = true;
					p.contentPage.gameObject.SetActive(true);
					p.form._show();
				} else if (p.contentPage != null) {
					p.contentPage.gameObject.SetActive(false);
					p.form._hide();
				}
			}
			// After the swap the content height is refreshed and the scroll is stopped and reset
			// to the top, because 1 is the top of ScrollRect's normalized range.
			verticalSizeForce.UpdateContent();
			mainScroll.StopMovement();
			mainScroll.verticalNormalizedPosition = 1f;
			// Stored last, so pageIndex names the page that is now on screen.
			this.pageIndex = pageIndex;
		}

		/// <summary>
		/// Every text argument is a translation key. The popup is queued rather than shown at once,
		/// and the callbacks run when its buttons are pressed.
		/// </summary>
		public void DoInfoPopup(string title, string message, string ok, string cancel, Action<UIPopupData> onOk, Action<UIPopupData> onCancel) {
			UIPopupData popupOptions = new UIPopupData();
			popupOptions.title = title.Translate();
			popupOptions.message = message.Translate();
			popupOptions.btn1Label = ok.Translate();
			popupOptions.btn2Label = cancel.Translate();
			popupOptions.btn1Action = new Action<UIPopupData>(onOk);
			popupOptions.btn2Action = new Action<UIPopupData>(onCancel);
			game.uiManager.popupManager.EnqueuePopup(popupOptions);
		}

		public void OnClose() {
			DoInfoPopup("pop_quit_title", "pop_quit_message", "pop_quit_ok", "pop_quit_cancel", OnExitPopupOk, OnExitPopupCancel);
		}

		/// <summary>
		/// Confirming the quit reloads the scene and drops all entered data; cancelling only closes
		/// the popup.
		/// </summary>
		void OnExitPopupOk(UIPopupData d)
		{
			game.ReloadCurrentScene();
		}

		void OnExitPopupCancel(UIPopupData d)
		{

		}
	

		/// <summary>
		/// Only the "next" button is handled; any other button name is ignored.
		/// </summary>
		private void OnFormButton(string btnname, Button button) {
			if (btnname == "next") {
				this.OnNext();
			}
		}

		/// <summary>
		/// Keeps values in step with the text fields on every change and clears the password
		/// errors, so a stale mismatch message goes away as the user types.
		/// </summary>
		private void OnFormElementChange(UIElementBase i = null) {
			if(game.gameSettings.gameType != GameType.DRARELIN_B2B)
			{
				values.password = password.inputField.text;
				values.username = username.inputField.text;
                password.HideError();
                password_check.HideError();
			}
			values.pseudo = pseudo.inputField.text;
		}

		/// <summary>
		/// Back acts only on the first page; on any later page it does nothing.
		/// </summary>
		public void OnBack() {
			if (pageIndex == 0) {
				game.ReloadCurrentScene();
			}
		}

		/// <summary>
		/// Validation runs as a coroutine on the current page's form and calls back OnNextIsValid
		/// or OnNextNotValid.
		/// </summary>
		public void OnNext() {
			UIFormBase form = this.GetFormBase(this.pageIndex);
			StartCoroutine(form.Validate(this.OnNextIsValid, this.OnNextNotValid));
		}

		private void OnNextNotValid() {
			// Hands control back so the wrong fields can be corrected.
			this.canvasGroup.interactable = true;
			ShowFirstError();
		}
		
		/// <summary>
		/// When both forms exist, "RegisterForm park" is searched, because it is looked up second.
		/// The first direct child in child order whose input or date error text is non-empty is the
		/// one scrolled to.
		/// </summary>
		void ShowFirstError()
		{
            if (GameObject.Find("RegisterForm1") == null && GameObject.Find("RegisterForm park") == null)
			{
				return;
			}

			List<Transform> listeWrongInput = new List<Transform>();
			GameObject registerForm = null;
			if (GameObject.Find("RegisterForm1") != null)
			{
				registerForm = GameObject.Find("RegisterForm1");
			}
			if (GameObject.Find("RegisterForm park") != null)
			{
				registerForm = GameObject.Find("RegisterForm park");
			}

			for(int i = 0; i < registerForm.transform.childCount-1;i++)
			{
				Transform child = registerForm.transform.GetChild(i);
				if(child.GetComponent<UIElementInput>() != null && child.GetComponent<UIElementInput>().errorField.text != string.Empty)
				{
					listeWrongInput.Add(child);
				}
				else if(child.GetComponent<UIElementDate>() != null && child.GetComponent<UIElementDate>().errorText.text != string.Empty)
				{
					listeWrongInput.Add(child);
				}
			}
			if(listeWrongInput.Count != 0)
			CenterScrollView(listeWrongInput[0]);
		}

		/// <summary>
		/// Maps the field's world y between the form's first child (top, giving 1) and last child
		/// (bottom, giving 0). Example: top at 1000, bottom at 200 and field at 600 give (600 -
		/// 200) / (1000 - 200) = 0.5, the middle of the scroll range.
		/// </summary>
		void CenterScrollView(Transform wrongInput)
		{
			GameObject registerForm = null;
			if (GameObject.Find("RegisterForm1") != null)
			{
				registerForm = GameObject.Find("RegisterForm1");
			}
			if (GameObject.Find("RegisterForm park") != null)
			{
				registerForm = GameObject.Find("RegisterForm park");
			}
			float maxY =registerForm.transform.GetChild(0).position.y;
			float minY = registerForm.transform.GetChild(registerForm.transform.childCount-1).position.y;
			float posYWrong = wrongInput.position.y;
			float centerY = (posYWrong - minY)/(maxY-minY);
			mainScroll.verticalNormalizedPosition = centerY;
		}

		private void OnNextIsValid() {
			UIFormBase form = this.GetFormBase(this.pageIndex);
			if (game.gameSettings.gameType == GameType.DRARELIN_PARK && form as UIFormCustomize) {
				EndForms();
				return;
			}
		
			if (form as UIFormTestResults) {
				EndForms();
				return;
			}
			// Mathf.Repeat wraps back to the start. With 13 pages, index 12 gives Repeat(13, 13) =
			// 0, while index 4 gives 5. FloorToInt turns the float result back into an index.
			int pi = Mathf.FloorToInt(Mathf.Repeat(this.pageIndex + 1, this.pages.Length));
			this.StartPage(pi); 
		}

		/// <summary>
		/// Sums GetScore over every page whose form is a UIFormTestQBase. Other pages add nothing,
		/// so a flow without test pages scores 0.
		/// </summary>
		public int CollectTestQuestionScore() {
			int totalScore = 0;
			for (int i = 0; i < this.pages.Length; i++) {
				UIRegister.UIRegisterPage p = this.pages[i];
				if (p.form as UIFormTestQBase) {
					UIFormTestQBase testForm = p.form as UIFormTestQBase;
					int form_score = testForm.GetScore();
					totalScore += form_score;
				}

			}
			return totalScore;
		}

		/// <summary>
		/// Thresholds are tested from the highest down: 0 to 2 is no dependency, 3 to 4 low, 5 to 6
		/// medium, 7 or more high. A total of 6 fails the 7 test and passes the 5 test, giving
		/// MEDIUM_DEPENDENCY.
		/// </summary>
		public SmokerProfile GetSmokerProfile() {
			int smokingScore = CollectTestQuestionScore();
			SmokerProfile smokerProfile = SmokerProfile.NO_DEPENDENCY;
			if (smokingScore >= 7) smokerProfile = SmokerProfile.HIGH_DEPENDENCY;
			else if (smokingScore >= 5) smokerProfile = SmokerProfile.MEDIUM_DEPENDENCY;
			else if (smokingScore >= 3) {
				smokerProfile = SmokerProfile.LOW_DEPENDENCY;
			}

			return smokerProfile;

		}


		/// <summary>
		/// Reads the Q1 form's answers, stores cigarettes per day and daily money saved in the
		/// profile and saves it, then returns the answers as JSON for the registration request.
		/// </summary>
		private string CollectQ1Data() {
			Survey1Data data = new Survey1Data();
			UIFormQ1 uiform = this.GetFormBase<UIFormQ1>();
			data.alreadyTriedQuitting = uiform.quit.IsFirstSelected();
			data.cigParPaquet = uiform.cigpaquet.GetInt();
			data.cigPerDay = uiform.cigjour.GetInt();
			data.cigTypes = uiform.cigtypes.GetSelectedIDs().ToArray();
			data.prixPaquet = uiform.prix.GetFloat();
			data.ecig = uiform.ecig.IsFirstSelected();
			data.entourage = uiform.entourage.IsFirstSelected();
			game.playerProfileService.profileData.cigPerDay = data.cigPerDay;
			// Example: a pack costing 10.0 that holds 20 cigarettes gives 0.5 per cigarette, and
			// at 15 a day that is 7.5 saved per day.
			float pricePerCig = data.prixPaquet / data.cigParPaquet;
			game.playerProfileService.profileData.moneySavedPerDay = pricePerCig * data.cigPerDay;

			game.playerProfileService.SaveSavedData();
			Debug.Log("[SaveQ1Form] : " + Newtonsoft.Json.JsonConvert.SerializeObject(data));
			return Newtonsoft.Json.JsonConvert.SerializeObject(data);
		}

		/// <summary>
		/// Registration is attempted only when the network check reports the network as available.
		/// Otherwise the failure path shows the network popup and returns to login.
		/// </summary>
		private void EndForms() {
		
			game.onlineService.NetworkAvailabilityCheck(delegate (bool networkAvailable) {
				if (networkAvailable)
				{
					RegistrationRequest();
				}
				else
				{
					OnRegisterFailed();
				}
			}, true);
		}

		private void RegistrationRequest()
		{
			// Profile fields are filled and saved locally before the request is sent, so they are
			// kept even when the request fails.
			game.playerProfileService.profileData.smokerProfile = this.GetSmokerProfile();
			
			if(game.gameSettings.gameType != GameType.DRARELIN_B2B)
			{
				game.playerProfileService.profileData.username = username.inputField.text;
                game.playerProfileService.profileData.mail = mail.inputField.text;
			}
			// The dob element's Value is read directly, whatever its Key flag, so the element is
			// expected to hold a date by this point.
			game.playerProfileService.profileData.birthDate = date.GetDate().Value;
			
			game.playerProfileService.profileData.pseudo = pseudo.inputField.text;
			game.playerProfileService.profileData.drarelinHue = DrarelinController.instance.drarelinHue;
			game.playerProfileService.profileData.normalizedProgress = 0f;
			game.playerProfileService.profileData.startGameType = game.gameSettings.gameType;
			game.playerProfileService.profileData.startSevrageDate = DateTime.UtcNow;
            game.playerProfileService.profileData.realDaysPassed = 0;
            game.playerProfileService.profileData.virtualDaysPassed = 0;
            game.playerProfileService.SaveSavedData();

			// DRARELIN_PARK sends null Q1 data and a score of 0; other game types send the Q1 JSON
			// and the summed test score. The birth date goes as a timestamp cast to int, and the
			// whole save data goes as a string.
			onlineService.RegisterNewUser(game.playerProfileService.profileData.username, pseudo.inputField.text,
								password == null ? string.Empty : password.inputField.text, null, game.playerProfileService.profileData.mail, 
				(int)DateUtils.ToTimeStamp(date.GetDate().Value), gender.selectedID(), game.gameSettings.gameType,
				game.gameSettings.gameType != GameType.DRARELIN_PARK ? CollectQ1Data() : null,
				game.gameSettings.gameType != GameType.DRARELIN_PARK ? CollectTestQuestionScore() : 0,
				game.save.saveData.SerializeToString(), OnRegisterResponse);
		}

		/// <summary>
		/// The response object is not read; success is judged only by whether the online service
		/// reports itself connected afterwards.
		/// </summary>
		private void OnRegisterResponse(Response ans)
		{
			if (onlineService.isConnected)
				OnRegisterSuccess();
			else
				OnRegisterFailed();
		}
		
		/// <summary>
		/// The login cookie is written before the forced save. If that save fails, the screen takes
		/// the same failure path as a network error. firstTimeRegistration is set before switching
		/// to StateHome.
		/// </summary>
		private void OnRegisterSuccess()
		{
			game.loginCookie.lastUserName = game.playerProfileService.profileData.username;
			game.loginCookie.lastUserID = game.playerProfileService.profileData.usid;
			game.loginCookie.WriteToFile(true);
			game.services.ResetSleepTimes();

			bool ok = game.ForceSave();
			if(!ok) {
				OnRegisterFailed();
				return;
			}

			game.firstTimeRegistration = true;
			game.SwitchToState<StateHome>(null);
		}

		/// <summary>
		/// Shared failure path for three cases: no network, an unconnected service after the
		/// request, and a failed save.
		/// </summary>
		private void OnRegisterFailed()
		{
			game.onlineService.DoNetworkUnavailablePopup();
			game.uiManager.setState(UIState.Login);
		}
		
		private DatePickerPopup dp;
		/// <summary>
		/// Shows the overlay and opens a date picker for d. The picker is parented under this
		/// screen as its last sibling so it draws on top, and a picked date is written back through
		/// OnDatePicked.
		/// </summary>
		public void PickDate(UIElementDate d) {
			overlay.gameObject.SetActive(true);
			GameObject go = Instantiate(datePickerPrefab);
			dp = go.GetComponent<DatePickerPopup>();
			RectTransform dprt = dp.GetComponent<RectTransform>();
			dp.label = d.name;
			dp.dateElement = d;
			dp.onValidate = OnDatePicked;
			dp.onCancel = OnDateCancel;
			// The picker's "minimum" is, as the date field's, the latest date kept: no birth date
			// after today.
			dp.setMinimumDate(DateTime.Now);
			dp.SetDate(d.GetDate().Value);
			dprt.SetParent(this.transform, false);
			dprt.SetAsLastSibling();
		}

		private void OnDatePicked(UIElementDate el, DateTime d) {
			el.SetDate(d);
			this.KillDatePopup();
		}

		/// <summary>
		/// Returns the form of the page at index, or null when index is outside the array.
		/// </summary>
		public UIFormBase GetFormBase(int index) {
			for (int i = 0; i < pages.Length; i++) {
				if (i == index) return this.pages[i].form;
			}

			return null;
		}

		/// <summary>
		/// Matches the exact runtime type only, so a subclass of T is not found. The first matching
		/// page wins; a miss logs a warning and returns null.
		/// </summary>
		public T GetFormBase<T>() where T : UIFormBase{
			var type = typeof(T);
			foreach (UIRegisterPage page in pages) {
				if (page != null && page.form != null && page.form.GetType() == type) {
					return page.form as T;
				}
			}
			Debug.LogWarning("[UIRegister] GetFormBase not found " + type);
			return null;

		}

		private void OnDateCancel(bool b) {
			this.KillDatePopup();
		}

		/// <summary>
		/// The callbacks are cleared before the popup is destroyed so it cannot call back into this
		/// screen. The overlay is hidden even when no popup exists.
		/// </summary>
		private void KillDatePopup() {
			if (dp != null) {
				dp.onValidate = null;
				dp.onCancel = null;
				GameObject.DestroyImmediate(dp.gameObject);
			}

			this.overlay.gameObject.SetActive(false);
		}
		
		/// <summary>
		/// Only the change handler is detached here. The static instance is cleared and the
		/// background shown in Start is hidden.
		/// </summary>
		public override void OnDestroy() {
			foreach (UIRegisterPage page in this.pages) {
				if (page.form != null) {
					page.form.onUIelementChange -= OnFormElementChange;

				}
			}

			instance = null;
			game.uiManager.HideBackground();
			base.OnDestroy ();
		}
	}
}
