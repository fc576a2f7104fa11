/*
 * Five members numbered 0 to 4 inside a region; NONE is zero.
 */
#region Enums
public enum SoundType
{
    NONE,
    BGM,
    SFX,
    UI,
    VOICE
}
#endregion // Enums
