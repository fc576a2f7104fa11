using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Drarelin {
	/// <summary>
	/// Root of the game's UI: the splash screen and white fade, one state UI (UIHandler) at a time,
	/// one screen at a time over it, the activity card, and the popup and message queues.
	/// </summary>
	public class UIManager : MonoBehaviour {
		public UIPopupManager popupManager;
		public UIMessageManager messageManager;
		public UISplashScreen splashscreen;
		public CanvasGroup whiteout;

		public Color white = Color.white;
		public Color blue = new Color32(93, 202, 232, 255);

		public RectTransform handlerCanvas; // state UIs (login, title, menu)
		public RectTransform screenCanvas;  // full screens over the state UI
		public RectTransform freeCanvas;    // activity UIs
		public Canvas boxeUICanvas;
		public RectTransform activityPanelCanvas;
		public GameObject background;

		// Activity logos, each named after its ActivityName
		public Sprite[] ActivityColored;
		public Sprite[] ActivityBroken;

		public string handlersPath = "ui/handlers/";
		public string screensPath = "ui/screens/";
		public string genericScreenName = "Screen";
		public string activityPanelPath = "ui/popup/ActivityPopup";
		public float flashDuration = 0.5f;

		protected UIState state = UIState.None;
		protected UIHandler currentHandler;
		protected UIScreen currentScreen;
		protected ActivityPopup activityPopup;
		IEnumerator flashRef;

		public UIState currentState { get { return state; } }
		public UIScreen currentScreenRef { get { return currentScreen; } }

		/// <summary>
		/// Replaces the state UI by the one built from ui/handlers/&lt;state&gt; (none for None).
		/// </summary>
		public void setState(UIState newState) {
			if (currentHandler != null) {
				Destroy(currentHandler.gameObject);
			}
			currentHandler = null;
			state = newState;
			if (newState == UIState.None) {
				return;
			}
			GameObject prefab = Resources.Load<GameObject>(handlersPath + newState.ToString());
			if (prefab == null) {
				Debug.LogWarning("[UIManager] no UI for state " + newState);
				return;
			}
			GameObject go = Instantiate(prefab);
			go.name = newState.ToString();
			go.transform.SetParent(handlerCanvas, false);
			currentHandler = go.GetComponent<UIHandler>();
			if (currentHandler != null) {
				currentHandler.uiState = newState;
				currentHandler.visible = (currentScreen == null);
			}
		}

		public UIHandler getCurrentUIHandler() {
			return currentHandler;
		}

		/// <summary>
		/// Opens the common screen (title, back/close, scrolling form) with decorator T on it; T.Init
		/// then fills it from args. Any open screen is killed first.
		/// </summary>
		public T CreateScreen<T>(params object[] args) where T : UIScreenDecorator {
			UIScreen screen = CreateScreen<UIScreen>(genericScreenName, false);
			screen.gameObject.name = typeof(T).Name;
			T deco = screen.gameObject.AddComponent<T>();
			deco.screen = screen;
			deco.args = args;
			screen.decorator = deco;
			deco.Init();
			// element labels are keys until now
			foreach (UIElementBase e in screen.factory.elements) {
				if (e != null) e.TranslateNow();
			}
			return deco;
		}

		/// <summary>
		/// Opens the screen view ui/screens/&lt;prefabName&gt;; fadeIn fades it in over a quarter second.
		/// </summary>
		public T CreateScreen<T>(string prefabName, bool fadeIn) where T : UIScreen {
			KillScreen(false);
			GameObject prefab = Resources.Load<GameObject>(screensPath + prefabName);
			GameObject go = Instantiate(prefab);
			go.name = prefabName;
			go.transform.SetParent(screenCanvas, false);
			T screen = go.GetComponent<T>();
			currentScreen = screen;
			if (currentHandler != null) {
				currentHandler.visible = false;
			}
			if (fadeIn && screen.canvasGroup != null) {
				screen.StartCoroutine(Fade(screen.canvasGroup, 0f, 1f, 0.25f));
			}
			return screen;
		}

		public void KillScreen() {
			KillScreen(true);
		}

		void KillScreen(bool showHandler) {
			if (currentScreen != null) {
				currentScreen.gameObject.SetActive(false);
				Destroy(currentScreen.gameObject);
			}
			currentScreen = null;
			if (showHandler && currentHandler != null) {
				currentHandler.visible = true;
			}
		}

		/// <summary>
		/// Leaves whatever the menu opened: closes the side panel if it is out and kills the screen.
		/// </summary>
		public void ExitMenu() {
			UIMenu menu = currentHandler as UIMenu;
			if (menu != null && menu.menuPanel != null && menu.menuPanel.anchoredPosition.x != 0f) {
				menu.Close();
			}
			KillScreen();
		}

		public void ShowBackground() {
			if (background != null) background.SetActive(true);
		}

		public void HideBackground() {
			if (background != null) background.SetActive(false);
		}

		/// <summary>
		/// Width over height, e.g. 0.5625 for 640x1136.
		/// </summary>
		public float GetScreenRatio() {
			return (float)Screen.width / (float)Screen.height;
		}

		/// <summary>
		/// Covers the screen in white and fades it out.
		/// </summary>
		public void FlashWhite() {
			if (whiteout == null) return;
			if (flashRef != null) StopCoroutine(flashRef);
			StartCoroutine(flashRef = Fade(whiteout, 1f, 0f, flashDuration));
		}

		IEnumerator Fade(CanvasGroup group, float from, float to, float duration) {
			float start = Time.realtimeSinceStartup;
			group.alpha = from;
			while (Time.realtimeSinceStartup - start < duration) {
				group.alpha = Mathf.Lerp(from, to, (Time.realtimeSinceStartup - start) / duration);
				yield return null;
			}
			group.alpha = to;
			if (group == whiteout) flashRef = null;
		}

		/// <summary>
		/// Opens the activity card (ui/popup/ActivityPopup), replacing any open one.
		/// </summary>
		public ActivityPopup CreateActivityPanel(bool visible) {
			DestroyActivityPopup();
			GameObject prefab = Resources.Load<GameObject>(activityPanelPath);
			GameObject go = Instantiate(prefab);
			go.name = "ActivityPopup";
			go.transform.SetParent(activityPanelCanvas != null ? activityPanelCanvas : screenCanvas, false);
			go.SetActive(visible);
			activityPopup = go.GetComponent<ActivityPopup>();
			return activityPopup;
		}

		public void DestroyActivityPopup() {
			if (activityPopup != null) {
				activityPopup.gameObject.SetActive(false);
				Destroy(activityPopup.gameObject);
			}
			activityPopup = null;
		}
	}
}
