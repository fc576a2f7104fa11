using UnityEngine;

namespace Drarelin {
	/// <summary>
	/// Content of a common screen, added by UIManager.CreateScreen&lt;T&gt;(args) next to the
	/// UIScreen, which then runs Init. Back and close both kill the screen unless overridden.
	/// </summary>
	public class UIScreenDecorator : MonoBehaviour {
		public UIScreen screen;
		public object[] args;

		protected GameController game;

		public virtual void Awake() {
			game = GameController.instance;
			if (screen == null) screen = GetComponent<UIScreen>();
		}

		public virtual void Init() {
			if (screen == null) screen = GetComponent<UIScreen>();
		}

		public void Back() {
			OnBack();
		}

		public void Close() {
			OnClose();
		}

		protected virtual void OnBack() {
			game.uiManager.KillScreen();
		}

		protected virtual void OnClose() {
			game.uiManager.KillScreen();
		}

		public virtual void OnDestroy() {
		}
	}
}
