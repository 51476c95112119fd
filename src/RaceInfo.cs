/// <summary>
/// An empty serializable class with no fields or methods.
/// </summary>
[System.Serializable]
public class RaceInfo
{
}
