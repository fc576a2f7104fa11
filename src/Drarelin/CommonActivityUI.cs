using UnityEngine;
using UnityEngine.UI;

namespace Drarelin {
	/// <summary>
	/// The UI every mini-game shares (activity/CommonActivityUI): back and upgrade buttons, the coin
	/// rate, the game bar, the coin texts, and the activity pictograms by index.
	/// </summary>
	public class CommonActivityUI : MonoBehaviour {
		public Button backButton;
		public Button upgradeButton;
		public Text upgradeButtonLabel;
		public Text coinRateText;
		public RectTransform coinRateTransform;
		public ActivityBarUI barUI;
		public CoinTextPool coinTextPool;
		public Sprite[] activityPicto;
	}
}
