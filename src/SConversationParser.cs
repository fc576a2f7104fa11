using System;

/// <summary>
/// Reads a conversation text: one line per non-empty text line; a line starting with "A:" or
/// "B:" is said by that interlocutor, any other line by the last speaker.
/// </summary>
public static class SConversationParser
{
	public static SConversationObject Parse(string conversation)
	{
		var result = new SConversationObject();
		if (string.IsNullOrEmpty(conversation)) { return result; }
		foreach (string raw in conversation.Split(new[] { "\r\n", "\n" }, StringSplitOptions.None))
		{
			string line = raw.Trim();
			if (line.Length == 0) { continue; }
			var l = new SConversationLine();
			if (line.Length >= 2 && line[1] == ':' && (line[0] == 'A' || line[0] == 'B'))
			{
				l.interlocuteur = line[0] == 'A' ? SInterlocuteur.A : SInterlocuteur.B;
				line = line.Substring(2).Trim();
			}
			l.text = line;
			result.lines.Add(l);
		}
		return result;
	}
}
