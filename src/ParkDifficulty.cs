/// <summary>
/// Single member BASE set to 6, so the default value 0 names no member.
/// </summary>
public enum ParkDifficulty
{
    BASE = 6,
}
