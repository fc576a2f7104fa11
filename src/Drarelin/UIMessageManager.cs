using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Drarelin {
	/// <summary>
	/// Shows message banners one at a time for their duration (a click on the banner runs its
	/// onClick and dismisses it). OnPreMessageDisplay listeners see each message first and may kill it.
	/// </summary>
	public class UIMessageManager : MonoBehaviour {
		public event Action<UIMessageData> OnPreMessageDisplay;

		public GameObject banner;
		public Text title;
		public Text message;
		public Button bannerButton;

		readonly Queue<UIMessageData> queue = new Queue<UIMessageData>();
		UIMessageData current;
		float shownAt;

		public UIMessageData currentMessage { get { return current; } }

		void Awake() {
			if (bannerButton != null) bannerButton.onClick.AddListener(OnBannerClick);
			if (banner != null) banner.SetActive(false);
		}

		public void EnqueueMessage(UIMessageData md) {
			if (md != null) queue.Enqueue(md);
		}

		void Update() {
			if (current != null && Time.realtimeSinceStartup - shownAt >= current.duration) {
				Dismiss();
			}
			while (current == null && queue.Count > 0) {
				UIMessageData md = queue.Dequeue();
				if (OnPreMessageDisplay != null) OnPreMessageDisplay(md);
				if (md.kill) continue;
				current = md;
				shownAt = Time.realtimeSinceStartup;
				if (title != null) title.text = md.title;
				if (message != null) message.text = md.message;
				if (banner != null) banner.SetActive(true);
			}
		}

		void OnBannerClick() {
			UIMessageData md = current;
			Dismiss();
			if (md != null && md.onClick != null) md.onClick(md);
		}

		void Dismiss() {
			current = null;
			if (banner != null) banner.SetActive(false);
		}

		public void ClearAll() {
			queue.Clear();
			Dismiss();
		}
	}
}
