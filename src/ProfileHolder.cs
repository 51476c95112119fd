using UnityEngine;

/// <summary>
/// The car's profile, used outside driving; the driving scene disables it.
/// </summary>
public class ProfileHolder : MonoBehaviour
{
}
