/*
 * Adds one white label per reached success, scheduler events first, then game successes. It counts
 * them so that the "success.none" label appears only when both lists are empty. Closing fires the
 * success-button tutorial step before the base close.
 */
namespace Drarelin {
	/// <summary>
	/// Lists the successes reached: the health successes of the scheduler, then the game successes.
	/// </summary>
	public class UISuccessScreen : UIScreenDecorator {
		public override void Init() {
			base.Init();
			screen.factory.setLayout(30f);
			screen.title.text = "success.title".Translate(TranslationFailDefault.KEY);
			int n = 0;
			foreach (PopupEventData e in game.scheduleService.scheduler.validSuccessEvents) {
				screen.factory.createLabel(e.title).setColor(game.uiManager.white);
				n++;
			}
			foreach (GameSuccessElementData s in game.gameSuccess.validSuccesses) {
				screen.factory.createLabel(s.title).setColor(game.uiManager.white);
				n++;
			}
			// n counts both lists together.
			if (n == 0) {
				screen.factory.createLabel("success.none").setColor(game.uiManager.white);
			}
		}

		protected override void OnClose() {
			game.tutorial.TriggerTutorial(TutoElementType.SUCCES_BUTTON_FIRST_CLICK);
			base.OnClose();
		}
	}
}
