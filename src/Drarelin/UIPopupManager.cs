using System;
using System.Collections.Generic;
using UnityEngine;

namespace Drarelin {
	/// <summary>
	/// Shows queued popups one at a time, in order, with queued actions run in their turn on the
	/// main thread (EnqueueAction may be called from another thread). HidePopups pauses the queue
	/// and hides the shown popup until ShowPopups.
	/// </summary>
	public class UIPopupManager : MonoBehaviour {
		public string popupPath = "ui/popup/";
		public string defaultAsset = "Popup";
		public CanvasGroup group;

		readonly List<object> queue = new List<object>();
		readonly object queueLock = new object();
		UIPopupData current;
		bool hidden;

		public bool hasActivePopup { get { return current != null; } }
		public UIPopupData activePopup { get { return current; } }

		public int queuedCount {
			get { lock (queueLock) { return queue.Count; } }
		}

		void Awake() {
			if (group == null) group = GetComponent<CanvasGroup>();
		}

		public void EnqueuePopup(UIPopupData data) {
			if (data == null) return;
			data.closed = false;
			lock (queueLock) { queue.Add(data); }
		}

		public void EnqueueAction(Action action) {
			if (action == null) return;
			lock (queueLock) { queue.Add(action); }
		}

		void Update() {
			// actions and popups leave the queue in order, and nothing leaves while a popup shows
			while (current == null && !hidden) {
				object next = null;
				lock (queueLock) {
					if (queue.Count > 0) {
						next = queue[0];
						queue.RemoveAt(0);
					}
				}
				if (next == null) return;
				if (next is Action) {
					((Action)next)();
				} else {
					Display((UIPopupData)next);
				}
			}
		}

		void Display(UIPopupData data) {
			string asset = string.IsNullOrEmpty(data.customAsset) ? defaultAsset : data.customAsset;
			GameObject prefab = Resources.Load<GameObject>(popupPath + asset);
			if (prefab == null) {
				Debug.LogError("[UIPopupManager] no popup view " + popupPath + asset + " for " + data);
				return;
			}
			current = data;
			GameObject go = Instantiate(prefab);
			go.name = asset;
			go.transform.SetParent(transform, false);
			data.popRef = go;
			UIPopup view = go.GetComponent<UIPopup>();
			if (view != null) {
				view.Setup(this, data);
			}
			if (data.soundName != SoundName.UNDEFINED && GameController.instance != null && GameController.instance.audioManager != null) {
				GameController.instance.audioManager.PlaySound(data.soundName);
			}
		}

		/// <summary>
		/// Closes a shown popup, or takes a waiting one out of the queue. OnPopupDone runs for a
		/// shown one.
		/// </summary>
		public void Close(UIPopupData data, bool animate = true) {
			if (data == null) return;
			lock (queueLock) { queue.Remove(data); }
			if (data != current || data.closed) return;
			data.closed = true;
			current = null;
			if (data.popRef != null) {
				data.popRef.SetActive(false);
				Destroy(data.popRef);
			}
			data.popRef = null;
			if (data.OnPopupDone != null) {
				data.OnPopupDone(data);
			}
		}

		/// <summary>
		/// Empties the queue (actions too) and closes the shown popup.
		/// </summary>
		public void CloseAll(bool animate = true) {
			lock (queueLock) { queue.Clear(); }
			if (current != null) Close(current, animate);
		}

		public void HidePopups() {
			hidden = true;
			SetGroupVisible(false);
		}

		public void ShowPopups() {
			hidden = false;
			SetGroupVisible(true);
		}

		void SetGroupVisible(bool v) {
			if (group == null) {
				if (current != null && current.popRef != null) current.popRef.SetActive(v);
				return;
			}
			group.alpha = v ? 1f : 0f;
			group.interactable = v;
			group.blocksRaycasts = v;
		}

		/// <summary>
		/// Called by the popup view's buttons: closes (before or after the action, see
		/// UIPopupData.closeAfterAction) and runs the action.
		/// </summary>
		public void OnPopupButton(UIPopupData data, Action<UIPopupData> action) {
			if (data.closeAfterAction) {
				if (action != null) action(data);
				Close(data);
			} else {
				Close(data);
				if (action != null) action(data);
			}
		}

		/// <summary>
		/// Fills the player's variables into a message: "$pseudo" becomes the player's pseudo.
		/// </summary>
		public static string ReplaceMessageVariables(string message) {
			if (string.IsNullOrEmpty(message)) return message;
			GameController game = GameController.instance;
			if (game != null && game.playerProfileService != null && game.playerProfileService.profileData != null) {
				message = message.Replace("$pseudo", game.playerProfileService.profileData.pseudo);
			}
			return message;
		}
	}
}
