using UnityEngine;

public static class CarTuningController
{
    /// <summary>
    /// The tuning that the garage saved for the car, in PlayerPrefs under its id.
    /// </summary>
    public static string TuningStateOf(CarInfo car)
    {
        return PlayerPrefs.GetString(car.id, "");
    }
}
