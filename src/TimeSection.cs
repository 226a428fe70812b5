/// <summary>
/// The two halves of the Clock's cycle; Day comes first, so a new game starts in it.
/// </summary>
public enum TimeSection
{
    Day,
    Night
}
