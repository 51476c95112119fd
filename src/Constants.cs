/// <summary>
/// Holds one shared float constant, FREEZE_TIME, whose value is zero.
/// </summary>
public static class Constants
{
    public const float FREEZE_TIME = 0;
}
