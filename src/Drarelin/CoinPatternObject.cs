using System.Collections.Generic;
using UnityEngine;

namespace Drarelin
{
	/// <summary>
	/// A coin pattern on its way across the balloon's screen. coins holds the coins not yet
	/// taken, so an empty list when it leaves means every coin was collected.
	/// </summary>
	public class CoinPatternObject : MonoBehaviour
	{
		public CoinPatternData data;
		public List<GameObject> coins = new List<GameObject>();
		public List<GameObject> letters = new List<GameObject>();
		public int totalCoins;
		/// <summary>Width in world units, for knowing when it has left the screen.</summary>
		public float width;
	}
}
