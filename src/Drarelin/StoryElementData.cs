/*
 * Scheduler story event. After Translate, conversation holds the translated message.
 * conversationObject holds a runtime conversation that Json.NET skips, and it logs a warning
 * whenever it is read or set while null.
 */
using System;
using Newtonsoft.Json;

namespace Drarelin
{
	[Serializable]
	public class StoryElementData : GameDataEvent {

		public string conversation;
		SConversationObject _conv;
		[JsonIgnore]
		public SConversationObject conversationObject {
			get {
				if (_conv == null) UnityEngine.Debug.LogWarning("StoryElementData null Conversation : "+id);
				return _conv ;
			}
			set{
				if (value == null) UnityEngine.Debug.LogWarning("StoryElementData why set conversationObject to null??");
				_conv = value;
			}
		}

		public override void Translate(){
			base.Translate ();
			conversation = message; // conversation shadows Translate's message
		}

		public override string ToString() {
			return "[StoryElementData] "+id+" "+idGSheet+" "+conditionExpr;
		}
	}
}
