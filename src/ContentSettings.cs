/*
 * An asset loaded from Resources lists the cars; FindCarById returns the first car with that id,
 * or null.
 */
using UnityEngine;

public class ContentSettings : ScriptableObject
{
    public static ContentSettings Instance => Resources.Load<ContentSettings>("ContentSettings");

    public CarInfo[] cars = new CarInfo[0];

    public CarInfo FindCarById(string id)
    {
        return System.Array.Find(cars, car => car.id == id);
    }
}
