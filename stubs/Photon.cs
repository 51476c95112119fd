// Stand-in for Photon matchmaking: rooms held in this process, events a frame after their cause.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace OG;

public enum MatchmakerEventType
{
    CONNECTED, DISCONNECTED, ROOM_JOINED, SWITCH_ROOM_STARTED, FAIL_TO_JOIN_ROOM, FAIL_TO_CREATE_ROOM
}

public enum RoomType
{
    FREE_RIDE
}

public class PhotonPlayerHolder
{
    public string Nickname { get; set; }
    public string Car { get; set; }
    public string TuningState { get; set; }

    // What the others see.
    public string data;

    public void Save() => data = $"{Nickname}, {Car}, {TuningState}";
}

public record Room(RoomType type, string level, int maxPlayers)
{
    public readonly List<PhotonPlayerHolder> players = new();
    public readonly List<GameObject> objects = new();
}

public static class PhotonMatchmaker
{
    public static readonly PhotonPlayerHolder Player = new();
    public static readonly List<Room> rooms = new();
    public static string version;
    public static bool connected;
    public static Room room;

    // Over the network: the room holds it.
    public static GameObject Instantiate(GameObject prefab, Vector3 position, Quaternion rotation)
    {
        GameObject instance = Object.Instantiate(prefab, position, rotation);
        room.objects.Add(instance);
        return instance;
    }

    internal static void Leave()
    {
        room?.players.Remove(Player);
        room = null;
    }
}

public class PhotonMatchmakerBehaviour : MonoBehaviour
{
    public void Connect(string version)
    {
        PhotonMatchmaker.version = version;
        StartCoroutine(Raise(MatchmakerEventType.CONNECTED, version));
    }

    public void JoinRace(RoomType type, string level, int maxPlayers)
    {
        StartCoroutine(Join(type, level, maxPlayers));
    }

    // The connection closes at once, the event follows.
    public void Disconnect()
    {
        PhotonMatchmaker.Leave();
        PhotonMatchmaker.connected = false;
        StartCoroutine(Raise(MatchmakerEventType.DISCONNECTED, 0));
    }

    private IEnumerator Raise<T>(MatchmakerEventType e, T arg)
    {
        yield return null;
        OnMatchmakerEvent(e, arg);
    }

    private IEnumerator Join(RoomType type, string level, int maxPlayers)
    {
        yield return null;
        if (!PhotonMatchmaker.connected)
        {
            OnMatchmakerEvent(MatchmakerEventType.FAIL_TO_JOIN_ROOM, level);
            yield break;
        }
        if (PhotonMatchmaker.room != null)
        {
            OnMatchmakerEvent(MatchmakerEventType.SWITCH_ROOM_STARTED, level);
            yield return null;
        }
        Room room = PhotonMatchmaker.rooms.Find(r => r.type == type && r.level == level && r.players.Count < r.maxPlayers);
        if (room == null && maxPlayers > 0)
        {
            PhotonMatchmaker.rooms.Add(room = new Room(type, level, maxPlayers));
        }
        OnMatchmakerEvent(room == null ? MatchmakerEventType.FAIL_TO_CREATE_ROOM : MatchmakerEventType.ROOM_JOINED, room);
    }

    protected virtual void OnMatchmakerEvent<T>(MatchmakerEventType e, T arg)
    {
        switch (e)
        {
            case MatchmakerEventType.CONNECTED:
                PhotonMatchmaker.connected = true;
                break;
            case MatchmakerEventType.SWITCH_ROOM_STARTED:
                PhotonMatchmaker.Leave();
                break;
            case MatchmakerEventType.ROOM_JOINED:
                PhotonMatchmaker.room = (Room)(object)arg;
                PhotonMatchmaker.room.players.Add(PhotonMatchmaker.Player);
                break;
        }
    }
}
