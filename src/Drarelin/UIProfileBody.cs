using UnityEngine;
using UnityEngine.UI;

namespace Drarelin {
	/// <summary>
	/// Profile screen body: the player's name and coins, and four stat rows (icon, label, count).
	/// </summary>
	public class UIProfileBody : UIScreenBody {
		public Text profileName;
		public Text coinText;

		public Image victoryIcon;
		public Text victoryText;
		public Text victoryCountText;

		public Image craquageIcon;
		public Text craquageText;
		public Text craquageCountText;

		public Image successIcon;
		public Text successText;
		public Text successCountText;

		public Image friendsIcon;
		public Text friendsText;
		public Text friendsCountText;

		public float hSpacing = 20f;
	}
}
