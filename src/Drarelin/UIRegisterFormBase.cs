namespace Drarelin {
	/// <summary>
	/// A register page whose elements are made at runtime: UIRegister.Start calls CreateForm before
	/// it indexes the elements by name.
	/// </summary>
	public class UIRegisterFormBase : UIFormBase {
		protected UIRegister register;

		public virtual void CreateForm(UIRegister register) {
			this.register = register;
			formFactory.setLayout(30f);
		}
	}
}
