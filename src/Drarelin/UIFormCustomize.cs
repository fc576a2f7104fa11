using UnityEngine;

namespace Drarelin {
	/// <summary>
	/// Park register page: the player picks the cat's colour with a hue slider, shown live on the
	/// cat; its button ends the registration.
	/// </summary>
	public class UIFormCustomize : UIRegisterFormBase {
		UIElementSlider hue;

		public override void CreateForm(UIRegister register) {
			base.CreateForm(register);
			formFactory.createTitle("register.customize.title");
			float current = DrarelinController.instance != null ? DrarelinController.instance.drarelinHue : 0f;
			hue = formFactory.createSlider(current);
			hue.setName("hue");
			hue.slider.onValueChanged.AddListener(OnHue);
			CreateFormButton("register.finish", "next");
		}

		void OnHue(float v) {
			if (DrarelinController.instance != null) {
				DrarelinController.instance.SetHue(hue.slider.normalizedValue);
			}
		}
	}
}
