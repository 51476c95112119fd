using UnityEngine;

public class Mission : MonoBehaviour
{
    /// <summary>
    /// The car that the mission follows.
    /// </summary>
    public Transform player;

    public void SetPlayer(Transform player)
    {
        this.player = player;
    }
}
