/// <summary>
/// ActivityUI compares a bonus text's SoundName with SFXSoundName.NONE: the "no sound" value.
/// </summary>
public static class SFXSoundName
{
    public const SoundName NONE = SoundName.UNDEFINED;
}
