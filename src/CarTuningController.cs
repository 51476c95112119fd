using UnityEngine;

public static class CarTuningController
{
    // The garage saves it under the car's id.
    public static string TuningStateOf(CarInfo car)
    {
        return PlayerPrefs.GetString(car.id, "");
    }
}
