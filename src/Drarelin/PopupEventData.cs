/*
 * GameDataEvent adding two source strings; GameData uses it for health-success and advice popups.
 */
using Newtonsoft.Json;

namespace Drarelin
{	
		public class PopupEventData : GameDataEvent
		{
			public string src;
			public string srcurl;

		}

}
