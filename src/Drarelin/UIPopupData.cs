using System;
using UnityEngine;

namespace Drarelin {
	/// <summary>
	/// What a popup shows and does. A button click closes the popup and then runs its action
	/// (closeAfterAction runs the action first). OnPopupDone runs whenever the popup closes.
	/// </summary>
	public class UIPopupData {
		public string name;
		public PopupType type = PopupType.None;
		public string title;
		public string message;
		public string btn1Label;
		public string btn2Label;
		public Action<UIPopupData> btn1Action;
		public Action<UIPopupData> btn2Action;
		public Action<UIPopupData> OnPopupDone;
		public bool closeAfterAction;
		public bool canKillOnMouseClickOut = true;
		public object data;

		public Sprite topImage;
		public bool isB2B;
		public SoundName soundName = SoundName.UNDEFINED;

		public bool shareable;
		public ShareData shareData;

		// a view under ui/popup/ other than the default Popup
		public string customAsset;
		public bool forceFullScreen;
		public bool transparentBackground;

		// the popup's view while it is shown
		public GameObject popRef;
		public bool closed;

		public override string ToString() {
			return "[UIPopupData " + name + " " + type + " \"" + title + "\"]";
		}
	}
}
