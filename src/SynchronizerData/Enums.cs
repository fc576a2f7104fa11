/*
 * Declares beat kinds as bit flags and note lengths from sixteenth to dotted whole.
 */
namespace SynchronizerData {
    public enum BeatType {
        None = 0,
        /// <summary>
        /// Each kind is a distinct bit, so they combine, e.g. OnBeat|DownBeat = 10.
        /// </summary>
        OffBeat = 1 << 0,
        OnBeat = 1 << 1,
        UpBeat = 1 << 2,
        DownBeat = 1 << 3
    }

    public enum BeatValue {
        None = 0,
        SixteenthBeat,
        SixteenthDottedBeat,
        EighthBeat,
        EighthDottedBeat,
        QuarterBeat,
        QuarterDottedBeat,
        HalfBeat,
        HalfDottedBeat,
        WholeBeat,
        WholeDottedBeat
    }
}
