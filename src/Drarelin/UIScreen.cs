using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

namespace Drarelin {
	/// <summary>
	/// A full screen made by UIManager.CreateScreen: title, back and close buttons, an overlay for
	/// pickers, and a form factory over its scrolling content. A UIScreenDecorator on the same
	/// object gives the common screen its content and its back/close behaviour; a screen without
	/// one runs its own public OnBack/OnClose, as the view's buttons would call them.
	/// </summary>
	public class UIScreen : MonoBehaviour {
		public Text title;
		public Button btn_back;
		public Button btn_close;
		public Sprite btn_closeReal;
		public RectTransform content;
		public RectTransform overlay;
		public CanvasGroup canvasGroup;
		public UIScreenDecorator decorator;

		protected GameController game;
		UIFormFactory _factory;

		public UIFormFactory factory {
			get {
				if (_factory == null && content != null) _factory = new UIFormFactory(content);
				return _factory;
			}
		}

		public virtual void Awake() {
			game = GameController.instance;
			if (canvasGroup == null) canvasGroup = GetComponent<CanvasGroup>();
			if (btn_back != null) btn_back.onClick.AddListener(BackClicked);
			if (btn_close != null) btn_close.onClick.AddListener(CloseClicked);
			if (overlay != null) overlay.gameObject.SetActive(false);
		}

		public virtual void Start() {
			// a title given by the view is a key
			if (title != null && !string.IsNullOrEmpty(title.text)) {
				title.text = title.text.Translate(TranslationFailDefault.KEY);
			}
		}

		void BackClicked() {
			if (decorator != null) decorator.Back();
			else CallOwn("OnBack");
		}

		void CloseClicked() {
			if (decorator != null) decorator.Close();
			else CallOwn("OnClose");
		}

		void CallOwn(string method) {
			MethodInfo m = GetType().GetMethod(method, BindingFlags.Public | BindingFlags.Instance, null, System.Type.EmptyTypes, null);
			if (m != null) m.Invoke(this, null);
			else if (game != null) game.uiManager.KillScreen();
		}

		public virtual void OnDestroy() {
			if (btn_back != null) btn_back.onClick.RemoveAllListeners();
			if (btn_close != null) btn_close.onClick.RemoveAllListeners();
		}
	}
}
