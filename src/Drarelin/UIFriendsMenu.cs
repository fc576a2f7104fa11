using Newtonsoft.Json;
using UnityEngine;

namespace Drarelin {
	/// <summary>
	/// Friends screen: the friends header with the number of confirmed friends from the server.
	/// </summary>
	public class UIFriendsMenu : UIScreenDecorator {
		UIFriendsTitleFriends header;

		public override void Init() {
			base.Init();
			screen.factory.setLayout(30f);
			screen.title.text = "friends.title".Translate(TranslationFailDefault.KEY);
			header = screen.factory.createElement<UIFriendsTitleFriends>("friends");
			header.friendsTitle.text = "friends.list".Translate(TranslationFailDefault.KEY);
			game.social.GetFriends(OnFriends);
		}

		void OnFriends(WWWResponseType responseType, WWW www) {
			if (header == null) return;
			int n = 0;
			if (responseType == WWWResponseType.SUCCESS && SocialResponse.TestResponseSuccess(www.text)) {
				GetFriendsResponseValid valid = JsonConvert.DeserializeObject<GetFriendsResponseValid>(www.text);
				if (valid != null && valid.data != null && valid.data.confirmed != null) {
					foreach (GetFriendsResponseData f in valid.data.confirmed) n++;
				}
			}
			header.friendsTitle.text = "friends.list".Translate(TranslationFailDefault.KEY) + " (" + n + ")";
		}

		protected override void OnClose() {
			game.tutorial.TriggerTutorial(TutoElementType.FRIENDS_BUTTON_FIRST_CLICK);
			base.OnClose();
		}
	}
}
