namespace Drarelin {
	/// <summary>
	/// A register page of text only (e.g. the test introduction) with a "next" button.
	/// </summary>
	public class UIFormMessage : UIRegisterFormBase {
		public string titleKey;
		public string[] textKeys = new string[0];

		public override void CreateForm(UIRegister register) {
			base.CreateForm(register);
			if (!string.IsNullOrEmpty(titleKey)) formFactory.createTitle(titleKey);
			foreach (string k in textKeys) formFactory.createLabel(k);
			CreateFormButton("register.next", "next");
		}
	}
}
