/*
 * Builds the friends screen once in Init, then keeps it in step with the server. Reload asks for
 * the lists, and OnFriends stores them in lists and has ShowLists rebuild the rows. OnAdd and the
 * row buttons send changes, and OnChanged turns each answer into a reload or an error. Rows are
 * inserted by sibling index right below the friends header and the invitations header, and are
 * tracked in rows so each rebuild destroys the previous set. Every server callback returns early
 * once header is gone, so an answer arriving after the screen closed does nothing.
 */
using System.Collections.Generic;
using Newtonsoft.Json;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

namespace Drarelin {
	/// <summary>
	/// Friends screen: the friends (count from the server, a remove button each), the player's own
	/// friendly code, a friendly code to invite someone, the help call, then the invitations
	/// received (accept, decline) and sent (cancel) under a header that folds them. Each change on
	/// the server reloads the lists; a refusal shows the server's error under the code.
	/// </summary>
	public class UIFriendsMenu : UIScreenDecorator {
		UIFriendsTitleFriends header;
		UIFriendsTitleInvitations invitations;
		UIElementInput code;
		/// <summary>
		/// Every row created by Row, destroyed on each rebuild.
		/// </summary>
		readonly List<GameObject> rows = new List<GameObject>();
		/// <summary>
		/// Replaced only by a successful load, so a failed load redraws the last good lists.
		/// </summary>
		GetFriendsResponseValid.FriendLists lists = new GetFriendsResponseValid.FriendLists();
		/// <summary>
		/// The invitation section starts unfolded. OnInvitations flips it.
		/// </summary>
		bool invitationsOpen = true;

		public override void Init() {
			base.Init();
			screen.factory.setLayout(30f);
			screen.title.text = "friends.title".Translate(TranslationFailDefault.KEY);
			header = screen.factory.createElement<UIFriendsTitleFriends>("friends");
			header.friendsTitle.text = "friends.list".Translate(TranslationFailDefault.KEY);
			header.addText.text = "friends.add".Translate(TranslationFailDefault.KEY);
			// Sends whatever is typed in the code input.
			header.addButton.onClick.AddListener(OnAdd);
			// Built once in Init: the translated prefix, a space, then the player's friendlyCode.
			screen.factory.createLabel("friends.mycode".Translate(TranslationFailDefault.KEY) + " " + game.playerProfileService.profileData.friendlyCode).setName("friendlyCode");
			code = screen.factory.createInput("friends.code");
			code.setName("code");
			UIElementButton help = screen.factory.createButton("friends.helpcall");
			help.setName("helpcall");
			help.onClick += OnHelpCall;
			invitations = screen.factory.createElement<UIFriendsTitleInvitations>("invitations");
			invitations.btn.onClick.AddListener(OnInvitations);
			// First load. The rows appear only when the answer arrives.
			Reload();
		}

		void Reload() {
			game.social.GetFriends(OnFriends);
		}

		void OnFriends(WWWResponseType responseType, WWW www) {
			if (header == null) return;
			// The lists are replaced only when the transport succeeded and the body also passes
			// TestResponseSuccess.
			if (responseType == WWWResponseType.SUCCESS && SocialResponse.TestResponseSuccess(www.text)) {
				GetFriendsResponseValid valid = JsonConvert.DeserializeObject<GetFriendsResponseValid>(www.text);
				if (valid != null && valid.data != null) lists = valid.data;
			} else {
				ShowError(responseType, www);
			}
			// Runs on failure too, redrawing the stored lists.
			ShowLists();
		}

		void ShowLists() {
			// Unity destroys objects at the end of the frame. Because new rows are inserted right
			// after their header, the old rows sit below them until then.
			foreach (GameObject row in rows) Destroy(row);
			rows.Clear();
			header.friendsTitle.text = "friends.list".Translate(TranslationFailDefault.KEY) + " (" + lists.confirmed.Count + ")";
			// With the header at index 2 and three friends, rows take 3, 4 and 5, pushing later
			// siblings down. That is why the invitations header's index is read only afterwards.
			int index = header.transform.GetSiblingIndex();
			foreach (GetFriendsResponseData f in lists.confirmed) Row(header.friendItemPrefab, f, FriendDisplayType.FRIEND, ++index);

			// The count includes received and sent invitations even when the section is folded.
			invitations.titleText.text = "friends.invitations".Translate(TranslationFailDefault.KEY) + " (" + (lists.received.Count + lists.sent.Count) + ")";
			invitations.arrow.sprite = invitationsOpen ? invitations.spriteArrowDown : invitations.spriteArrowRight;
			// When folded, only the title and arrow change, and no invitation rows are built.
			if (!invitationsOpen) return;
			index = invitations.transform.GetSiblingIndex();
			foreach (GetFriendsResponseData f in lists.received) Row(invitations.friendItemPrefab, f, FriendDisplayType.PENDING_INVITATION, ++index);
			foreach (GetFriendsResponseData f in lists.sent) Row(invitations.friendItemPrefab, f, FriendDisplayType.INVITED, ++index);
		}

		/// <summary>
		/// A friend: remove. An invitation received: accept or decline. One sent: cancel.
		/// </summary>
		void Row(RectTransform prefab, GetFriendsResponseData friend, FriendDisplayType type, int siblingIndex) {
			// The prefab must hold children named "Pseudo", "Btn1" and "Btn2". Find returns null
			// otherwise, and the following calls would throw.
			GameObject row = Instantiate(prefab.gameObject) as GameObject;
			row.name = friend.pseudo;
			// false keeps the prefab's local layout rather than its world position.
			row.transform.SetParent(screen.factory.parent, false);
			row.transform.SetSiblingIndex(siblingIndex);
			row.SetActive(true);
			row.transform.Find("Pseudo").GetComponent<TextMeshProUGUI>().text = friend.pseudo;
			Button first = row.transform.Find("Btn1").GetComponent<Button>();
			Button second = row.transform.Find("Btn2").GetComponent<Button>();
			switch (type) {
			case FriendDisplayType.FRIEND:
				Bind(first, "friends.remove", WWWAPIFriends.removeFriend, friend);
				second.gameObject.SetActive(false);
				break;
			case FriendDisplayType.PENDING_INVITATION:
				Bind(first, "friends.accept", WWWAPIFriends.confirmFriend, friend);
				// Declining a received invitation and cancelling a sent one use the same
				// cancelInvitation route.
				Bind(second, "friends.decline", WWWAPIFriends.cancelInvitation, friend);
				break;
			case FriendDisplayType.INVITED:
				Bind(first, "friends.cancel", WWWAPIFriends.cancelInvitation, friend);
				second.gameObject.SetActive(false);
				break;
			}
			rows.Add(row);
		}

		/// <summary>
		/// The button is named after the route and the friend, e.g. "confirmFriend Bob".
		/// </summary>
		void Bind(Button button, string label, WWWAPIFriends route, GetFriendsResponseData friend) {
			// The enum value prints as its name, for example "removeFriend Bob".
			button.name = route + " " + friend.pseudo;
			button.GetComponentInChildren<Text>().text = label.Translate(TranslationFailDefault.KEY);
			// The lambda captures this row's route and friend and sends the friend's usid. Rows
			// are rebuilt rather than reused, so listeners never pile up on one button.
			button.onClick.AddListener(() => game.social.FriendAction(route, friend.usid, OnChanged));
		}

		void OnAdd() {
			// The code is trimmed. An empty code is still sent and the server's answer decides.
			game.social.AddFriend(code.GetValue().Trim(), OnChanged);
		}

		void OnChanged(WWWResponseType responseType, WWW www) {
			if (header == null) return;
			if (responseType == WWWResponseType.SUCCESS && SocialResponse.TestResponseSuccess(www.text)) {
				// The input is cleared and its error hidden only after a success, just before the
				// lists are reloaded.
				code.inputField.text = string.Empty;
				code.HideError();
				Reload();
			} else {
				ShowError(responseType, www);
			}
		}

		void ShowError(WWWResponseType responseType, WWW www) {
			if (responseType == WWWResponseType.ERROR) {
				code.SetError(www.error);
				return;
			}
			SocialResponseError err = JsonConvert.DeserializeObject<SocialResponseError>(www.text);
			code.SetError(err != null && err.data != null ? err.data.errorMessage : www.text);
		}

		void OnHelpCall(UIElementButton b) {
			game.social.CallForHelp(OnHelpCalled);
		}

		void OnHelpCalled(WWWResponseType responseType, WWW www) {
			if (header == null) return;
			if (responseType != WWWResponseType.SUCCESS || !SocialResponse.TestResponseSuccess(www.text)) {
				ShowError(responseType, www);
				return;
			}
			// A one-button popup queued behind any others.
			UIPopupData p = new UIPopupData();
			p.title = "friends.helpcall".Translate(TranslationFailDefault.KEY);
			p.message = "friends.helpcall.sent".Translate(TranslationFailDefault.KEY);
			p.btn1Label = "btn_ok".Translate(TranslationFailDefault.KEY);
			game.uiManager.popupManager.EnqueuePopup(p);
		}

		void OnInvitations() {
			// Folding or unfolding redraws from the stored lists without asking the server.
			invitationsOpen = !invitationsOpen;
			ShowLists();
		}

		protected override void OnClose() {
			// The tutorial step fires before the base close.
			game.tutorial.TriggerTutorial(TutoElementType.FRIENDS_BUTTON_FIRST_CLICK);
			base.OnClose();
		}
	}
}
