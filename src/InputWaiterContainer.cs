/// <summary>
/// A note the player is expected to play: blob stepValue, within a window that opens when its
/// circle lights up and is centred on the note's beat. timeDistanceNormalized runs 0..1 through the
/// window, 0.5 being the beat.
/// </summary>
public class InputWaiterContainer
{
	public int stepValue;
	public double startTime;
	public double windowLength;
	public float timeDistanceNormalized;
	public bool notePlayed;
	public bool notePlayedWell;
	public CircleArcUI circleArc;

	public override string ToString()
	{
		return "[InputWaiter] note " + stepValue + " t " + timeDistanceNormalized;
	}
}
