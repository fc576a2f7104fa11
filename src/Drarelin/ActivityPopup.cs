/*
 * Holds the references of an activity card and turns each button click into a string event. Awake
 * adds one listener per assigned button, and each calls Raise with a fixed name such as "play",
 * "upgrade" or "x10". The three multiplier buttons first store their count in multipBtnInt and
 * recolour themselves. The owner fills currentLevelstr, pricestr and addPpsstr, then calls
 * UpdateTexts to push them into the texts. OnDestroy strips every click listener.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

namespace Drarelin {
	/// <summary>
	/// The activity card (UIManager.CreateActivityPanel): unlocked content (level, upgrade price and
	/// gain for the 1/10/100 multiplier, play) or locked content (days left, gauge), with back,
	/// left/right and help buttons. Each button reports its name to its event.
	/// </summary>
	public class ActivityPopup : MonoBehaviour {
		public GameObject ContenuActif;
		public GameObject ContenuLocked;

		public Text title;
		public Image logoActivity;
		public Text currentLevel;
		public Text upgrade;
		public Text price;
		public Text addPps;
		public Text ppsTotal;
		public Text ppsDetailed;
		public Text playBtn;
		public Text playBtnBroken;
		public Text lockedText;
		public Text daysBeforeunlockText;
		public GameObject JaugeCirculaire;

		public Button startButton;
		public Button upgradeBtn;
		public Button multi1Btn;
		public Button multi10Btn;
		public Button multi100Btn;
		public Button backBtn;
		public Button leftBtn;
		public Button rightBtn;
		public Button questionMarkBtn;

		public Sprite shopBtnColor;
		public Sprite shopBtnDisabled;
		public Color priceTextColor = Color.white;
		public Color disabledPriceTextColor = Color.grey;
		/// <summary>
		/// SetMultip paints the chosen multiplier button with multipSelectedColor and the other two
		/// with multipColor, which defaults to white at half alpha.
		/// </summary>
		public Color multipSelectedColor = Color.white;
		public Color multipColor = new Color(1f, 1f, 1f, 0.5f);

		public event Action<string> onStartButton;
		public event Action<string> onUpgradeButton;
		public event Action<string> on1MultiUpgradeButton;
		public event Action<string> on10MultiUpgradeButton;
		public event Action<string> on100MultiUpgradeButton;
		public event Action<string> onBackBtn;
		public event Action<string> onLeftBtn;
		public event Action<string> onRightBtn;
		public event Action<string> onQuestionMarkBtn;

		// upgrade count picked by the multiplier buttons
		public int multipBtnInt = 1;

		public string currentLevelstr;
		public string pricestr;
		public string addPpsstr;

		void Awake() {
			Listen(startButton, () => Raise(onStartButton, "play"));
			Listen(upgradeBtn, () => Raise(onUpgradeButton, "upgrade"));
			// SetMultip runs before the event, so a handler already reads the new multipBtnInt.
			Listen(multi1Btn, () => { SetMultip(1); Raise(on1MultiUpgradeButton, "x1"); });
			Listen(multi10Btn, () => { SetMultip(10); Raise(on10MultiUpgradeButton, "x10"); });
			Listen(multi100Btn, () => { SetMultip(100); Raise(on100MultiUpgradeButton, "x100"); });
			Listen(backBtn, () => Raise(onBackBtn, "back"));
			Listen(leftBtn, () => Raise(onLeftBtn, "left"));
			Listen(rightBtn, () => Raise(onRightBtn, "right"));
			Listen(questionMarkBtn, () => Raise(onQuestionMarkBtn, "help"));
			// Applies the starting multipBtnInt set in the inspector. Any value other than 1, 10
			// or 100 leaves all three buttons in multipColor.
			SetMultip(multipBtnInt);
		}

		/// <summary>
		/// Skipping unassigned buttons lets a card prefab leave out some buttons without failing.
		/// </summary>
		static void Listen(Button b, UnityEngine.Events.UnityAction a) {
			if (b != null) b.onClick.AddListener(a);
		}

		/// <summary>
		/// An event with no subscriber is null, and in that case nothing is called.
		/// </summary>
		static void Raise(Action<string> e, string name) {
			if (e != null) e(name);
		}

		void SetMultip(int value) {
			multipBtnInt = value;
			// Only an exact match selects a button, so each call leaves at most one of the three
			// highlighted.
			if (multi1Btn != null) multi1Btn.targetGraphic.color = value == 1 ? multipSelectedColor : multipColor;
			if (multi10Btn != null) multi10Btn.targetGraphic.color = value == 10 ? multipSelectedColor : multipColor;
			if (multi100Btn != null) multi100Btn.targetGraphic.color = value == 100 ? multipSelectedColor : multipColor;
		}

		/// <summary>
		/// Writes the level, price and gain strings, and the gain totals, to their texts.
		/// </summary>
		public void UpdateTexts(string ppsTotalText, string ppsDetailedText) {
			if (currentLevel != null) currentLevel.text = currentLevelstr;
			// A null pricestr leaves the price text as it was. A null currentLevelstr blanks the
			// level text instead.
			if (price != null && pricestr != null) price.text = pricestr;
			// Prefixes the gain with "+", so "12" shows as "+12". Null or empty gives an empty
			// text.
			if (addPps != null) addPps.text = string.IsNullOrEmpty(addPpsstr) ? string.Empty : "+" + addPpsstr;
			if (ppsTotal != null) ppsTotal.text = ppsTotalText;
			if (ppsDetailed != null) ppsDetailed.text = ppsDetailedText;
		}

		void OnDestroy() {
			// Mirrors the buttons listened to in Awake.
			foreach (Button b in new Button[] { startButton, upgradeBtn, multi1Btn, multi10Btn, multi100Btn, backBtn, leftBtn, rightBtn, questionMarkBtn }) {
				if (b != null) b.onClick.RemoveAllListeners();
			}
		}
	}
}
