/*
 * Builds the first register page through formFactory and checks it in CheckForm. Every element is
 * wrapped by Watch and given a name. The account fields are created only when the game type is not
 * DRARELIN_B2B. CheckForm then uses whether username exists to know which fields are on the page.
 * The pseudo is pre-filled from the player profile when one is stored.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Drarelin {
	/// <summary>
	/// First register page: account (username, password twice, mail; not on B2B), pseudo, birth
	/// date, gender and terms of use, then "next".
	/// </summary>
	public class UIFormID : UIRegisterFormBase {
		public int minPasswordLength = 6;

		UIElementInput username, password, passwordCheck, mail, pseudo;
		UIElementDate dob;
		UIElementToggleGroup gender;
		UIElementToggle tos;

		public override void CreateForm(UIRegister register) {
			base.CreateForm(register);
			bool account = game.gameSettings.gameType != GameType.DRARELIN_B2B;
			if (account) {
				username = Input("username", "register.username", "register.username.hint");
				password = Input("password", "register.password", "register.password.hint");
				// Password content type masks the typed characters. The mail field gets the e-mail
				// content type.
				password.inputField.contentType = InputField.ContentType.Password;
				passwordCheck = Input("password_check", "register.password_check", "register.password.hint");
				passwordCheck.inputField.contentType = InputField.ContentType.Password;
				mail = Input("mail", "register.mail", "register.mail.hint");
				mail.inputField.contentType = InputField.ContentType.EmailAddress;
			}
			pseudo = Input("pseudo", "register.pseudo", "register.pseudo.hint");
			if (!string.IsNullOrEmpty(game.playerProfileService.profileData.pseudo)) {
				pseudo.inputField.text = game.playerProfileService.profileData.pseudo;
			}
			dob = Watch(formFactory.createInputDate("register.dob", null, "dd/mm/yyyy"));
			dob.setName("dob");
			gender = Watch(formFactory.createToggleDuo("register.gender", "register.gender.m", "register.gender.f", "1", "2"));
			gender.setName("gender");
			tos = Watch(formFactory.createToggle("register.tos", false));
			tos.setName("tos");
			CreateFormButton("register.next", "next");
		}

		UIElementInput Input(string name, string label, string hint) {
			UIElementInput e = Watch(formFactory.createInput(label, hint));
			e.setName(name);
			e.gameObject.name = name;
			return e;
		}

		protected override bool CheckForm() {
			// The non-short-circuit &= calls Require for every field even after one has failed, so
			// all errors show at once.
			bool ok = true;
			if (username != null) {
				ok &= Require(username, username.GetValue().Trim().Length > 0);
				string pw = password.GetValue();
				bool pwOk = Require(password, pw.Length >= minPasswordLength, "error.password.short");
				ok &= pwOk;
				// A mismatch is reported only when the password is long enough, so a short
				// password shows only the short error.
				ok &= Require(passwordCheck, !pwOk || passwordCheck.GetValue() == pw, "error.password.match");
				ok &= Require(mail, IsMail(mail.GetValue()), "error.mail");
			}
			ok &= Require(pseudo, pseudo.GetValue().Trim().Length > 0);
			// && stops before reading GetDate().Value when the date is invalid. A valid date must
			// lie strictly before now.
			ok &= Require(dob, dob.IsValidDate() && dob.GetDate().Value < DateTime.Now, "error.date");
			ok &= Require(gender, gender.hasSelection);
			ok &= Require(tos, tos.isOn, "error.tos");
			return ok;
		}

		/// <summary>
		/// One '@' with text before it and a dot in the domain after it.
		/// </summary>
		static bool IsMail(string s) {
			if (string.IsNullOrEmpty(s)) return false;
			int at = s.IndexOf('@');
			return at > 0 && at == s.LastIndexOf('@') && s.IndexOf('.', at) > at + 1 && !s.EndsWith(".") && s.IndexOf(' ') < 0;
		}
	}
}
