using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

namespace Drarelin {
	/// <summary>
	/// A form on a page: its elements come from formFactory (parented to this object). It reports
	/// element changes and named button presses, and Validate checks it (CheckForm) a frame later,
	/// showing each element's error.
	/// </summary>
	public class UIFormBase : MonoBehaviour {
		public event Action<UIElementBase> onUIelementChange;
		public event Action<string, Button> onButtonPressed;

		protected GameController game;
		UIFormFactory _formFactory;
		bool translated;

		public UIFormFactory formFactory {
			get {
				if (_formFactory == null) _formFactory = new UIFormFactory(this);
				return _formFactory;
			}
		}

		public virtual void Awake() {
			game = GameController.instance;
		}

		public virtual void _show() {
			if (!translated) {
				translated = true;
				foreach (UIElementBase e in formFactory.elements) {
					if (e != null) e.TranslateNow();
				}
			}
		}

		public virtual void _hide() {
		}

		/// <summary>
		/// Runs onValid or onNotValid after CheckForm; the caller runs it as a coroutine.
		/// </summary>
		public IEnumerator Validate(Action onValid, Action onNotValid) {
			yield return null;
			bool ok = CheckForm();
			if (ok) {
				if (onValid != null) onValid();
			} else {
				if (onNotValid != null) onNotValid();
			}
		}

		/// <summary>
		/// Sets each element's error (or clears it) and says whether all are fine.
		/// </summary>
		protected virtual bool CheckForm() {
			return true;
		}

		/// <summary>
		/// Reports the element's edits through onUIelementChange.
		/// </summary>
		protected T Watch<T>(T e) where T : UIElementBase {
			if (e is UIElementInput) (e as UIElementInput).inputField.onValueChanged.AddListener(v => ElementChanged(e));
			else if (e is UIElementInputIcon) (e as UIElementInputIcon).inputField.onValueChanged.AddListener(v => ElementChanged(e));
			else if (e is UIElementEmbedInput) (e as UIElementEmbedInput).input.onValueChanged.AddListener(v => ElementChanged(e));
			else if (e is UIElementDate) (e as UIElementDate).dateText.onValueChanged.AddListener(v => ElementChanged(e));
			else if (e is UIElementToggle) (e as UIElementToggle).toggle.onValueChanged.AddListener(v => ElementChanged(e));
			else if (e is UIElementToggleGroup) {
				UIElementToggleGroup g = e as UIElementToggleGroup;
				g.toggle1.onValueChanged.AddListener(v => ElementChanged(e));
				g.toggle2.onValueChanged.AddListener(v => ElementChanged(e));
			} else if (e is UIElementToggleMultiple) {
				foreach (UIElementSingleToggle s in (e as UIElementToggleMultiple).singles) {
					s.toggle.onValueChanged.AddListener(v => ElementChanged(e));
				}
			}
			return e;
		}

		protected void ElementChanged(UIElementBase e) {
			e.HideError();
			if (onUIelementChange != null) onUIelementChange(e);
		}

		/// <summary>
		/// A button that reports its press as onButtonPressed(id, button).
		/// </summary>
		protected UIElementButton CreateFormButton(string label, string id) {
			return formFactory.createButton(label).setOnClick(ButtonPressed, id);
		}

		void ButtonPressed(UIElementButton b) {
			if (onButtonPressed != null) onButtonPressed(b.id, b.button);
		}

		/// <summary>
		/// Sets or clears the required-field error; true when filled.
		/// </summary>
		protected static bool Require(UIElementBase e, bool filled, string errorKey = "error.required") {
			if (filled) e.HideError();
			else e.SetError(errorKey.Translate(TranslationFailDefault.KEY));
			return filled;
		}
	}
}
