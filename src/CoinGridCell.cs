/// <summary>
/// One filled cell of a coin pattern's grid: column x (0 at the pattern's left) and row y (0 at
/// its bottom), holding a coin or the next letter of the word to collect.
/// </summary>
[System.Serializable]
public class CoinGridCell
{
	public enum Content
	{
		COIN,
		LETTER
	}

	public int x;
	public int y;
	public Content content = Content.COIN;
}
