using System;
using UnityEngine;

namespace Drarelin {
	/// <summary>
	/// UI of one UIState (login, title, menu), made by UIManager.setState. It is hidden, not
	/// deactivated, while a screen covers it, so it keeps running; onVisibleChanged reports it.
	/// </summary>
	public class UIHandler : MonoBehaviour {
		public UIState uiState;
		public Action<bool> onVisibleChanged;

		protected GameController game;
		protected UIManager uiManager;
		protected CanvasGroup canvasGroup;

		bool _visible = true;
		public bool visible {
			get { return _visible; }
			set {
				if (_visible == value) return;
				_visible = value;
				if (canvasGroup != null) {
					canvasGroup.alpha = value ? 1f : 0f;
					canvasGroup.interactable = value;
					canvasGroup.blocksRaycasts = value;
				}
				if (onVisibleChanged != null) onVisibleChanged(value);
			}
		}

		protected virtual void Awake() {
			game = GameController.instance;
			uiManager = game != null ? game.uiManager : GetComponentInParent<UIManager>();
			canvasGroup = GetComponent<CanvasGroup>();
			if (canvasGroup == null) canvasGroup = gameObject.AddComponent<CanvasGroup>();
		}
	}
}
