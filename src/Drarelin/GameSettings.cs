using UnityEngine;

using Hedgehog.Core;

namespace Drarelin  {
	[CreateAssetMenu(fileName = "GameSettings", menuName="Montgolfiere/Create GameSettings")]
	public partial class GameSettings : ScriptableObject  {
		// PPS sur la première monté de l'âge
		public float startingPPSperLevel = 0.4f;
		// multiplie le PPS à chaque monté d'age
		public float agePPSIManification = 10;

		// prix du premier niveau d'activité , pour chaque âge
		public float startingPrice = 1f;
		// multiplie le prix des niveaux pour chaque montée d'age
		public float agePriceIManification = 10;

		// autre, nom des strings "units"
		public string volumeUnit = "Cubits O";
		public string indexUnit = "Ri-k";
		public string currencyUnit = "Dollars O√";
		public string pollutionUnit = "pol-C";
		public string tempUnit = "Celsius =°O";

	
		
	    /// <summary>
	    /// Assuming we start at the agePPSIManification boundary. this is a function that determines whether we should change
	    /// </summary>
	    /// <param name="prestigeLevel"></param>
	    /// <returns></returns>
	    public float GetPPSChangeForPrestigeLevel(int prestigeLevel)
	    {
	        // Prestige 0 gives 0.4 and prestige 9 gives 4.0. Every positive multiple of
	        // agePPSIManification is multiplied by 5, so prestige 10 gives 4.4 * 5 = 22.
	        float currentPPSperLevel = (prestigeLevel + 1) * startingPPSperLevel;

	        if (prestigeLevel%agePPSIManification == 0 && prestigeLevel >0)
	        {
	            return 5*currentPPSperLevel;
	        }
	        else
	        {
	            return currentPPSperLevel;
	        }
	    }

		[Header("RIG factor ")]
		public float rigFactor = 2f;

		[Header("Settings par activité")]
		public GameActivitySettings[] activitySettings;
	}
}
