using OG;
using UnityEngine;

/// <summary>
/// A car of ContentSettings: its id and the prefabs of its models.
/// </summary>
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

    /// <summary>
    /// PHOTON_NETWORKING, the one controller type, creates the model over the network, so that the
    /// room holds it.
    /// </summary>
    public GameObject InstantiateMultiplayerModel(Vector3 position, Quaternion rotation, OriginalPaint.VehicleControllerType controllerType)
    {
        return PhotonMatchmaker.Instantiate(multiplayerModel, position, rotation);
    }
}
