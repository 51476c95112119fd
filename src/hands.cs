using UnityEngine;

/// <summary>
/// The driver's hands model, shown in first-person view.
/// </summary>
public class hands : MonoBehaviour
{
}
