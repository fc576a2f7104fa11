/// <summary>
/// One sound cue with its day-fraction limit and played-today flag.
/// </summary>
[System.Serializable]
public class CourseSoundTime {
	public SoundName soundName;
	public double maxDayPercent;
	public bool playedBeforeInTheDay;
}
