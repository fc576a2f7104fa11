/*
 * Creates three toggles whose starting states come from the audio manager and
 * NotificationController. Each listener applies the change at once: the music and sfx toggles mute
 * when switched off and then save the audio settings, and the notifications toggle passes its
 * state to NotificationController.
 */
namespace Drarelin {
	/// <summary>
	/// Settings: music, sound effects and notifications on or off, saved at once.
	/// </summary>
	public class UISettings : UIScreenDecorator {
		UIElementToggle music;
		UIElementToggle sfx;
		UIElementToggle notifications;

		public override void Init() {
			base.Init();
			screen.factory.setLayout(30f);
			screen.title.text = "settings.title".Translate(TranslationFailDefault.KEY);
			// The toggle shows "on" for not muted, so the state is inverted when read and again
			// when written.
			music = screen.factory.createToggle("settings.music", !game.audioManager.isBGMmuted());
			music.setName("music");
			music.toggle.onValueChanged.AddListener(on => { game.audioManager.MuteBGM(!on); game.audioManager.SaveAudioSettings(); });
			sfx = screen.factory.createToggle("settings.sfx", !game.audioManager.isSFXmuted());
			sfx.setName("sfx");
			sfx.toggle.onValueChanged.AddListener(on => { game.audioManager.MuteSFX(!on); game.audioManager.SaveAudioSettings(); });
			notifications = screen.factory.createToggle("settings.notifications", NotificationController.instance.AreNotificationsEnabled);
			notifications.setName("notifications");
			notifications.toggle.onValueChanged.AddListener(on => NotificationController.instance.SetNotificationsEnabled(on));
		}
	}
}
