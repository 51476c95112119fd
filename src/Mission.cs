/*
 * Keeps whatever transform SetPlayer last assigned as the player.
 */
using UnityEngine;

public class Mission : MonoBehaviour
{
    public Transform player;

    public void SetPlayer(Transform player)
    {
        this.player = player;
    }
}
