namespace Drarelin
{
	/// <summary>
	/// The twelve notes of an octave, in order; "s" is sharp. SGPlayer indexes its clips by
	/// octave * 12 + note.
	/// </summary>
	public enum NOTES
	{
		C,
		Cs,
		D,
		Ds,
		E,
		F,
		Fs,
		G,
		Gs,
		A,
		As,
		B
	}
}
