/*
 * Story element with a tutorial type; ToString shows the id and title.
 */
using System;
using Newtonsoft.Json;

namespace Drarelin
{
	
	[Serializable]
	public class TutoElementData: StoryElementData {
		public TutoElementType tutoType;

		public override string ToString() {
			return "[TutoElementData] "+id+" "+title;
		}

	}
	
}
