/*
 * A spawn point counts as occupied while any active car controller lies within radius, 3 by
 * default.
 */
using System.Linq;
using UnityEngine;

public class SpawnPointController : MonoBehaviour
{
    public float radius = 3;

    public bool IsOccupied => FindObjectsOfType<RCC_CarControllerV3>().Any(car => Vector3.Distance(car.transform.position, transform.position) < radius);
}
