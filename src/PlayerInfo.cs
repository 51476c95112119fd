/*
 * Reads and writes the nickname and current car through PlayerPrefs, so both persist; an unset key
 * reads as an empty string.
 */
using UnityEngine;

public static class PlayerInfo
{
    public static string Nickname
    {
        get => PlayerPrefs.GetString("nickname", "");
        set => PlayerPrefs.SetString("nickname", value);
    }

    public static string CurrentCar
    {
        get => PlayerPrefs.GetString("current_car", "");
        set => PlayerPrefs.SetString("current_car", value);
    }
}
