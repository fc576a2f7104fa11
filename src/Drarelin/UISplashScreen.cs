using UnityEngine;
using UnityEngine.UI;

namespace Drarelin {
	/// <summary>
	/// Loading screen shown over everything while the game data syncs at boot.
	/// </summary>
	public class UISplashScreen : MonoBehaviour {
		public Text text;
		public Image logo;

		public bool isShown { get { return gameObject.activeSelf; } }

		public void Show() {
			gameObject.SetActive(true);
			transform.SetAsLastSibling();
		}

		public void Hide() {
			gameObject.SetActive(false);
		}
	}
}
