/// <summary>
/// Single member addAnswer, implicitly 0, so it is also the default.
/// </summary>
public enum WWWAPIImpactMeasure
{
    addAnswer
}
