namespace Drarelin
{
	/// <summary>
	/// Holds the player's profile. The profile's fields are read from the save before the
	/// post-load listeners run, and written after the pre-save listeners (which fill some of them).
	/// </summary>
	public class PlayerProfileService : Service
	{
		public PlayerProfileData profileData = new PlayerProfileData();

		public PlayerProfileService(ServiceManager serviceManager) : base(serviceManager)
		{
			name = ServiceNames.PlayerProfileService;
			OnPreLoadData += LoadProfile;
			OnPostSaveData += SaveProfile;
		}

		public override void Initialize()
		{
			name = ServiceNames.PlayerProfileService;
			base.Initialize();
		}

		void LoadProfile()
		{
			game.save.saveData.GetForObject(profileData);
		}

		void SaveProfile()
		{
			game.save.saveData.SetFromObject(profileData);
		}

		/// <summary>
		/// Records the virtual days passed now, for the next launch to compare.
		/// </summary>
		public void SetLaunchVirtualDaysPassed()
		{
			profileData.launchVirtualDaysPassed = game.scheduleService.GetVirtualDaysPassed(true);
			SaveSavedData();
		}
	}
}
