using System;
using UnityEngine;
using UnityEngine.UI;

namespace Drarelin {
	/// <summary>
	/// Login UI (UIState.Login): user name and password with a connect button, and a sign-up
	/// button. Connect asks onConnectButton first (false stops), then logs in on the back office;
	/// an accepted login goes to onConnectSucessReponse, a refusal shows on the fields.
	/// </summary>
	public class UILogin : UIHandler {
		public GameObject connectPanel;
		public UIElementInput username;
		public UIElementInput password;
		public Button connectButton;
		public Button signupButton;

		public Action<Response> onConnectSucessReponse;
		public Func<bool> onConnectButton;

		bool waiting;

		protected override void Awake() {
			base.Awake();
			password.inputField.contentType = InputField.ContentType.Password;
			connectButton.onClick.AddListener(OnConnect);
			signupButton.onClick.AddListener(OnSignupOption);
			if (connectPanel != null) connectPanel.SetActive(false);
		}

		void Start() {
			username.TranslateNow();
			password.TranslateNow();
		}

		public void ShowConnectOptions() {
			if (connectPanel != null) connectPanel.SetActive(true);
			ResetForm();
		}

		/// <summary>
		/// Clears the password and the errors and lets the player try again.
		/// </summary>
		public void ResetForm() {
			waiting = false;
			password.inputField.text = string.Empty;
			username.HideError();
			password.HideError();
			connectButton.interactable = true;
		}

		void OnConnect() {
			if (waiting) return;
			username.HideError();
			password.HideError();
			if (string.IsNullOrEmpty(username.GetValue())) {
				username.SetError("error.required".Translate(TranslationFailDefault.KEY));
				return;
			}
			if (onConnectButton != null && !onConnectButton()) {
				return;
			}
			waiting = true;
			connectButton.interactable = false;
			game.onlineService.Login(username.GetValue(), password.GetValue(), OnLoginResponse, OnLoginError);
		}

		void OnLoginResponse(Response resp) {
			waiting = false;
			connectButton.interactable = true;
			if (resp.success) {
				if (onConnectSucessReponse != null) onConnectSucessReponse(resp);
				return;
			}
			string info = resp.information;
			if (info == ResponseErrors.PASSWORD_INCORRECT) {
				password.SetError(("error." + info).Translate(TranslationFailDefault.KEY));
			} else {
				username.SetError(string.IsNullOrEmpty(info) ? "error".Translate(TranslationFailDefault.KEY) : ("error." + info).Translate(TranslationFailDefault.KEY));
			}
		}

		void OnLoginError(Response resp) {
			waiting = false;
			connectButton.interactable = true;
			game.onlineService.DoNetworkUnavailablePopup();
		}

		/// <summary>
		/// Sign-up goes through the language choice, which then opens the register screen.
		/// </summary>
		public void OnSignupOption() {
			game.SwitchToState<StateLangSelect>(true);
		}

		void OnDestroy() {
			connectButton.onClick.RemoveAllListeners();
			signupButton.onClick.RemoveAllListeners();
		}
	}
}
