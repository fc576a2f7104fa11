/// <summary>One line of a conversation: who says it (UNCHANGED keeps the last speaker) and what.</summary>
public class SConversationLine
{
	public SInterlocuteur interlocuteur = SInterlocuteur.UNCHANGED;
	public string text;

	public override string ToString()
	{
		return interlocuteur + ": " + text;
	}
}
