/// <summary>
/// The sounds a bonus text can play, each with the value of its SoundName; NONE plays nothing.
/// AudioManager.PlaySound(SFXSoundName) plays them.
/// </summary>
public enum SFXSoundName
{
    NONE = (int)SoundName.NONE,
    CHAT_PALLIER1 = (int)SoundName.CHAT_PALLIER1,
    CHAT_PALLIER2 = (int)SoundName.CHAT_PALLIER2,
    CHAT_PALLIER3 = (int)SoundName.CHAT_PALLIER3,
    CHAT_PALLIER4 = (int)SoundName.CHAT_PALLIER4,
    CHAT_PALLIER5 = (int)SoundName.CHAT_PALLIER5,
    CHAT_PALLIER6 = (int)SoundName.CHAT_PALLIER6,
}
