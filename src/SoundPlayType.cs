/// <summary>
/// Six members numbered 0 to 5; UNDEFINED is the zero default.
/// </summary>
public enum SoundPlayType
{
    UNDEFINED,
    PARALLEL,
    STOP_ALL_PREVIOUS_IN_GROUP,
    OVERRIDE_ALL_PREVIOUS_UNTIL_STOPPED,
    STOP_ALL_PREVIOUS_SAME_NAME,
    NO_JITTER
}
