/*
 * An asset loaded from Resources, giving version "1.0" and eight players per room by default.
 */
using UnityEngine;

public class MultiplayerSettings : ScriptableObject
{
    public static MultiplayerSettings Instance => Resources.Load<MultiplayerSettings>("MultiplayerSettings");

    public string version = "1.0";
    public int maxPlayersInRoom = 8;
}
