// The host: it does the engine's part for the driving scene. It lays the scene out as its scene file
// would, with placeholder objects for the art, runs the frames, and passes on what a player does.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using OG;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Host
{
    public const int DRIVING = 2;

    private static readonly List<GameObject> ui = new List<GameObject>();

    static Host()
    {
        SceneManager.scenes.Add(("Menu", null));
        SceneManager.scenes.Add(("Garage", null));
        SceneManager.scenes.Add(("Driving", LayOut));
    }

    public static void Main(string[] args)
    {
        Start(args);
        Engine.Frame(0);
        Print();
        string line;
        while (SceneManager.GetActiveScene().buildIndex == DRIVING && (line = Console.ReadLine()) != null)
        {
            Command(line);
            Print();
        }
    }

    /// <summary>
    /// Sets what the garage would have chosen (game_type, spawn_pos, car) and loads the driving scene;
    /// its Start runs with the first frame.
    /// </summary>
    public static GameController3 Start(params string[] args)
    {
        foreach (string[] pair in args.Select(a => a.Split('=')))
        {
            if (pair[0] == "car")
            {
                PlayerInfo.CurrentCar = pair[1];
            }
            else
            {
                SceneTransaction.Instance.Set(pair[0], pair[0] == "game_type" ? (object)Enum.Parse<GameType>(pair[1]) : int.Parse(pair[1]));
            }
        }
        SceneManager.LoadScene(DRIVING);
        return Object.FindObjectOfType<GameController3>();
    }

    /// <summary>
    /// A button's method of GameController3 with its argument, "key Escape", "type NAME" into the
    /// nickname field, or "wait SECONDS"; then one frame, which lasts the seconds waited.
    /// </summary>
    public static void Command(string line)
    {
        string[] words = line.Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
        GameController3 controller = Object.FindObjectOfType<GameController3>();
        float seconds = 0;
        switch (words[0])
        {
            case "key":
                Input.Press(Enum.Parse<KeyCode>(words[1]));
                break;
            case "type":
                controller.nicknameField.text = words[1];
                break;
            case "wait":
                seconds = float.Parse(words[1]);
                break;
            default:
                MethodInfo method = typeof(GameController3).GetMethod(words[0]);
                method.Invoke(controller, method.GetParameters().Select(p => words.Length > 1 ? Convert.ChangeType(words[1], p.ParameterType) : p.DefaultValue).ToArray());
                break;
        }
        Engine.Frame(seconds);
    }

    private static void Print()
    {
        Console.WriteLine($"scene {SceneManager.GetActiveScene().name}, timeScale {Time.timeScale}, audio paused {AudioListener.pause}");
        GameController3 controller = Object.FindObjectOfType<GameController3>();
        if (!controller)
        {
            return;
        }
        Console.WriteLine("ui: " + string.Join(", ", ui.Where(o => o.activeInHierarchy).Select(o => o.name)));
        RCC_CarControllerV3 car = controller.carController;
        if (car)
        {
            AudioSource horn = car.GetComponentInChildren<Horn>().GetComponent<AudioSource>();
            Siren siren = car.GetComponentInChildren<Siren>();
            Console.WriteLine($"car: {car.gameObject.name} at {car.transform.position}, angles {car.transform.eulerAngles}, mass {car.GetComponent<Rigidbody>().mass}, "
                + $"gear {car.currentGear}, direction {car.direction}, damage {car.useDamage}, indicators {car.indicatorsOn}, high beams {car.highBeamHeadLightsOn}, "
                + $"fuel {car.GetComponent<Gasoline>().fuel}, hands {car.GetComponentInChildren<hands>(true).gameObject.activeSelf}, horn {(horn.isPlaying ? horn.clip.name : "off")}, "
                + $"siren {(!siren ? "none" : siren.transform.GetChild(0).gameObject.activeSelf ? siren.Active ? "on" : "off" : "not taken")}");
        }
        RCC_Settings settings = RCC_Settings.Instance;
        Console.WriteLine($"camera: {controller.cameraController.cameraMode}, follows {controller.cameraController.playerCar?.gameObject.name}; "
            + $"settings: auto reverse {settings.autoReverse}, accelerometer {settings.useAccelerometerForSteering}, steering wheel {settings.useSteeringWheelForSteering}");
        if (controller.IsMultiplayer)
        {
            Room room = PhotonMatchmaker.room;
            Console.WriteLine($"photon: connected {PhotonMatchmaker.connected}, version {PhotonMatchmaker.version}, room "
                + (room == null ? "none" : $"{room.type} {room.level}, players {string.Join(", ", room.players.Select(p => p.properties["Nickname"]))}"));
        }
    }

    private static void LayOut()
    {
        ui.Clear();
        // The assets: the cars' prefabs sit under an inactive object, outside the scene's play.
        Transform prefabs = Place("Prefabs", null).transform;
        prefabs.gameObject.SetActive(false);
        Resources.assets["ContentSettings"] = new ContentSettings { cars = new[] { Car("sedan", prefabs), Car("truck", prefabs) } };
        Resources.assets["MultiplayerSettings"] = new MultiplayerSettings();
        Resources.assets["RCC_Settings"] = new RCC_Settings();

        GameController3 controller = Place("GameController", null).AddComponent<GameController3>();
        controller.dynamicMass = true;
        controller.singlePlayerSpawnPoints = Place("SinglePlayerSpawnPoints", null, 0, 50).transform;
        controller.multiplayerSpawnPoints = Place("MultiplayerSpawnPoints", null, 0, 100).transform;
        for (int i = 0; i < 3; i++)
        {
            Place("Spawn" + i, controller.singlePlayerSpawnPoints, i * 20);
            Place("Spawn" + i, controller.multiplayerSpawnPoints, i * 20).AddComponent<SpawnPointController>();
        }
        controller.cameraController = Place("Camera", null).AddComponent<RCC_Camera>();
        controller.singlePlayerContent = Ui("SinglePlayerContent", null, true);
        controller.multiplayerCanvas = Ui("MultiplayerCanvas", null, true);
        controller.nicknameUI = Ui("NicknameUI", controller.multiplayerCanvas, true);
        controller.nicknameField = Ui("NicknameField", controller.nicknameUI, true).AddComponent<InputField>();
        controller.preloader = Ui("Preloader", controller.multiplayerCanvas, true);
        controller.commonCanvas = Ui("CommonCanvas", null, true);
        controller.navigatorMain = Ui("Navigator", null, true);
        controller.sirenClips = new[] { new AudioClip { name = "siren 1" }, new AudioClip { name = "siren 2" } };
        GuiController3 gui = controller.commonCanvas.AddComponent<GuiController3>();
        gui.btnGears = Ui("BtnGears", controller.commonCanvas, false).transform;
        gui.cameraTPSFreeHelp = Ui("CameraOrbitHelp", controller.commonCanvas, false).transform;
        gui.noConnectionDialog = Ui("NoConnectionDialog", controller.commonCanvas, false);
        gui.noVideoDialog = Ui("NoVideoDialog", controller.commonCanvas, false);
        gui.refuelWithCansDialog = Ui("RefuelWithCansDialog", controller.commonCanvas, false);
        gui.sirenBtn = Ui("SirenBtn", controller.commonCanvas, false);
        Place("FreightMission", null).AddComponent<Mission>();
    }

    private static CarInfo Car(string id, Transform prefabs)
    {
        return new CarInfo { id = id, gameModel = CarModel(id, prefabs), multiplayerModel = CarModel(id + " (multiplayer)", prefabs) };
    }

    private static GameObject CarModel(string name, Transform prefabs)
    {
        GameObject car = Place(name, prefabs);
        car.AddComponent<Gasoline>();
        car.AddComponent<Rigidbody>();
        car.AddComponent<RCC_CarControllerV3>();
        car.AddComponent<ProfileHolder>();
        GameObject horn = Place("Horn", car.transform);
        horn.AddComponent<AudioSource>();
        horn.AddComponent<Horn>().hornClip = new AudioClip { name = "horn" };
        GameObject siren = Place("Siren", car.transform);
        siren.AddComponent<AudioSource>();
        siren.AddComponent<Siren>();
        Place("SirenModel", siren.transform).SetActive(false);
        Place("SirenLights", siren.transform).SetActive(false);
        Place("Hands", car.transform).AddComponent<hands>();
        return car;
    }

    private static GameObject Place(string name, Transform parent, float x = 0, float z = 0)
    {
        GameObject placed = new GameObject(name);
        placed.transform.SetParent(parent, false);
        placed.transform.localPosition = new Vector3(x, 0, z);
        return placed;
    }

    private static GameObject Ui(string name, GameObject parent, bool active)
    {
        GameObject shown = Place(name, parent?.transform);
        shown.SetActive(active);
        ui.Add(shown);
        return shown;
    }
}
