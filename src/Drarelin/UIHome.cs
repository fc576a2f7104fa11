using System;
using UnityEngine.UI;

namespace Drarelin {
	/// <summary>
	/// Title screen UI (UIState.Title): its play button reports "play" to onButtonClick.
	/// </summary>
	public class UIHome : UIHandler {
		public Button playButton;
		public event Action<string> onButtonClick;

		void Start() {
			playButton.onClick.AddListener(OnPlay);
		}

		void OnPlay() {
			if (onButtonClick != null) onButtonClick("play");
		}

		void OnDestroy() {
			playButton.onClick.RemoveAllListeners();
		}
	}
}
