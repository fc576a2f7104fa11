namespace Drarelin {
	/// <summary>
	/// Last page of the test: shows the dependency level from the answers; its button ends the
	/// registration.
	/// </summary>
	public class UIFormTestResults : UIRegisterFormBase {
		UIElementLabel result;

		public override void CreateForm(UIRegister register) {
			base.CreateForm(register);
			formFactory.createTitle("test.results.title");
			result = formFactory.createLabel(string.Empty);
			CreateFormButton("register.finish", "next");
		}

		public override void _show() {
			base._show();
			SmokerProfile profile = register.GetSmokerProfile();
			result.label.text = ("test.results." + profile.ToString()).Translate(TranslationFailDefault.KEY);
		}
	}
}
