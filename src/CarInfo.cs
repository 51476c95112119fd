/*
 * Ties a car id to two prefabs. The single-player model is copied with Object.Instantiate, and the
 * multiplayer one through PhotonMatchmaker.Instantiate, which also adds the copy to the current
 * room's objects.
 */
using OG;
using UnityEngine;

[System.Serializable]
public class CarInfo
{
    public string id;
    public GameObject gameModel;
    public GameObject multiplayerModel;

    public GameObject InstantiateGameModel(Vector3 position, Quaternion rotation)
    {
        return Object.Instantiate(gameModel, position, rotation);
    }

    // PHOTON_NETWORKING, the one type, creates it over the network.
    public GameObject InstantiateMultiplayerModel(Vector3 position, Quaternion rotation, OriginalPaint.VehicleControllerType controllerType)
    {
        return PhotonMatchmaker.Instantiate(multiplayerModel, position, rotation);
    }
}
