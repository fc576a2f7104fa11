using System;

namespace Drarelin
{
	/// <summary>
	/// The player's profile: account, quit date and smoking habits, progress snapshots and the
	/// JSON of the scheduler's and shop's data. Each field is a save entry ("PlayerProfileData.x").
	/// </summary>
	[Serializable]
	public class PlayerProfileData
	{
		[SaveableProperty] public string username;
		[SaveableProperty] public string usid;
		[SaveableProperty] public string pseudo;
		[SaveableProperty] public string mail;
		/// <summary>
		/// The code that friends type to invite the player.
		/// </summary>
		[SaveableProperty] public string friendlyCode;
		[SaveableProperty] public DateTime birthDate = new DateTime(1990, 1, 1);

		[SaveableProperty] public GameType startGameType;
		/// <summary>
		/// The quit date, in UTC.
		/// </summary>
		[SaveableProperty] public DateTime startSevrageDate = DateTime.UtcNow;
		[SaveableProperty] public double cigPerDay;
		[SaveableProperty] public double moneySavedPerDay;
		[SaveableProperty] public SmokerProfile smokerProfile;
		[SaveableProperty] public float drarelinHue;

		[SaveableProperty] public double normalizedProgress;
		[SaveableProperty] public double realDaysPassed;
		[SaveableProperty] public double virtualDaysPassed;
		/// <summary>
		/// Virtual days passed at the last launch, compared at the next one.
		/// </summary>
		[SaveableProperty] public double launchVirtualDaysPassed;
		/// <summary>
		/// Virtual days taken away by setbacks, in total.
		/// </summary>
		[SaveableProperty] public double craquageDayDelta;
		/// <summary>
		/// Local date of the last setback; MaxValue (later than now) until there is one.
		/// </summary>
		[SaveableProperty] public DateTime lastCraquageRealDate = DateTime.MaxValue;
		/// <summary>
		/// Setbacks spared, the counter of Drarelin Park.
		/// </summary>
		[SaveableProperty] public double SPnumCraquagesSpared;
		[SaveableProperty] public int cravingSuccessCounter;

		[SaveableProperty] public bool lastRunWasInActivity;
		[SaveableProperty] public ActivityName lastRunActivity;

		[SaveableProperty] public string inventory;
		[SaveableProperty] public string riskPeriodData;
		[SaveableProperty] public string craquagesData;

		[SaveableProperty] public string company_name = string.Empty;
		[SaveableProperty] public string company_presentation = string.Empty;
		[SaveableProperty] public string company_logoUrl = string.Empty;

		/// <summary>
		/// Takes the account values of a login reply; null changes nothing.
		/// </summary>
		public void FromLoginResponse(LoginResponse response)
		{
			if (response == null)
				return;
			username = response.username;
			usid = response.usid;
			pseudo = response.pseudo;
			mail = response.mail;
			friendlyCode = response.friendly_code;
			startGameType = (GameType)response.game_type;
			if (response.birthdate != 0)
				birthDate = DateTimeOffset.FromUnixTimeSeconds(response.birthdate).UtcDateTime;
			company_name = response.name ?? string.Empty;
			company_presentation = response.presentation ?? string.Empty;
			company_logoUrl = response.logoURL ?? string.Empty;
		}

		/// <summary>
		/// Age in whole years today.
		/// </summary>
		public int GetAge()
		{
			DateTime today = DateTime.Today;
			int age = today.Year - birthDate.Year;
			if (birthDate.Date > today.AddYears(-age))
				age--;
			return age;
		}
	}
}
