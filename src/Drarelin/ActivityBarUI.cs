using UnityEngine;
using UnityEngine.UI;

namespace Drarelin {
	/// <summary>
	/// The bar of the common activity UI: the game's pictogram and timer, the gauge, the current
	/// combo multiplier (with its fonts and colours) and the global multiplier.
	/// </summary>
	public class ActivityBarUI : MonoBehaviour {
		public Image gamePicto;
		public Slider gameTimer;
		public Image gameTimerColor;
		public Slider jauge;

		public RectTransform currentGameMultContainer;
		public Text currentGameMult;
		public Text currentGameMultUnit;
		public Font defaultComboFont;
		public Font upComboFont;
		public Color upCombo = Color.green;
		public Color downCombo = Color.red;

		public Slider globalMult;
		public Text globalMultText;
	}
}
