using System.Collections.Generic;

/// <summary>A parsed conversation: its lines in order.</summary>
public class SConversationObject
{
	public List<SConversationLine> lines = new List<SConversationLine>();
}
