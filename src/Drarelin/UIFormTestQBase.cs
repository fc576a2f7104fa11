namespace Drarelin {
	/// <summary>
	/// One dependency test question: its answers are exclusive, the first one on at start, and
	/// GetScore gives the picked answer's score.
	/// </summary>
	public class UIFormTestQBase : UIRegisterFormBase {
		public string questionKey;
		public string[] answerKeys = new string[0];
		public int[] answerScores = new int[0];

		protected UIElementToggleMultiple answers;

		public override void CreateForm(UIRegister register) {
			base.CreateForm(register);
			formFactory.createTitle(questionKey);
			string[] ids = new string[answerKeys.Length];
			for (int i = 0; i < ids.Length; i++) ids[i] = i.ToString();
			answers = Watch(formFactory.createToggleMultiple(ids, answerKeys, true, false));
			answers.setName(questionKey);
			CreateFormButton("register.next", "next");
		}

		/// <summary>
		/// The picked answer's score, 0 with none picked.
		/// </summary>
		public int GetScore() {
			int i = answers != null ? answers.GetSelectedIndex() : -1;
			return (i >= 0 && i < answerScores.Length) ? answerScores[i] : 0;
		}

		protected override bool CheckForm() {
			return Require(answers, answers.GetSelectedIndex() >= 0);
		}
	}
}
