/// <summary>
/// Only nests an enum with the single value PHOTON_NETWORKING.
/// </summary>
public class OriginalPaint
{
    public enum VehicleControllerType
    {
        PHOTON_NETWORKING
    }
}
