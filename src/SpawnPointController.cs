using System.Linq;
using UnityEngine;

public class SpawnPointController : MonoBehaviour
{
    public float radius = 3;

    /// <summary>
    /// A car stands within the radius of the point.
    /// </summary>
    public bool IsOccupied => FindObjectsOfType<RCC_CarControllerV3>().Any(car => Vector3.Distance(car.transform.position, transform.position) < radius);
}
