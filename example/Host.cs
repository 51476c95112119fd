// The host does the engine's part: it lays the driving scene out as its scene file would, with
// placeholder objects for the art, runs the frames and passes on what a player does.
using System;
using System.Linq;
using System.Reflection;
using OG;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public static class Host
{
    /// <summary>
    /// Build index of the driving scene, which is its position in SceneManager.scenes after Menu at
    /// 0 and Garage at 1.
    /// </summary>
    public const int DRIVING = 2;

    /// <summary>
    /// Registers the three scenes in build order, so their indices match OGScene.MENU,
    /// OGScene.GARAGE and DRIVING. Only Driving has a layout, so loading Menu or Garage clears
    /// every object and builds nothing.
    /// </summary>
    static Host()
    {
        SceneManager.scenes.AddRange(new[] { ("Menu", null), ("Garage", null), ("Driving", (Action)LayOut) });
    }

    public static void Main(string[] args)
    {
        Start(args);
        // The first pass runs "wait 0", so the first frame's screen prints before any input. The
        // loop ends at the end of input, or once a command leaves Driving, as a load of Garage
        // does.
        for (string line = "wait 0"; line != null && SceneManager.GetActiveScene().buildIndex == DRIVING; line = Console.ReadLine())
        {
            Console.Write(Command(line));
        }
    }

    // Sets what the garage would have chosen.
    public static void Start(params string[] args)
    {
        // Each argument is key=value: "car=truck" goes to PlayerPrefs, "game_type=..." is parsed
        // as a GameType, and any other key, such as "spawn_pos=1", is stored as an int.
        foreach (string[] pair in args.Select(a => a.Split('=')))
        {
            if (pair[0] == "car")
            {
                PlayerInfo.CurrentCar = pair[1];
            }
            else
            {
                // The stores are static, so a key set by an earlier call keeps its value until a
                // later call sets it again.
                SceneTransaction.Instance.Set(pair[0], pair[0] == "game_type" ? (object)Enum.Parse<GameType>(pair[1]) : int.Parse(pair[1]));
            }
        }
        // The stub SceneManager clears the old scene and runs LayOut before this call returns.
        SceneManager.LoadScene(DRIVING);
    }

    // A method of GameController3 with its argument, a key, typing or waiting; then a frame, and the screen.
    public static string Command(string line)
    {
        // The line splits into at most two parts, so everything after the first space is one
        // argument: "type Ann Lee" types "Ann Lee".
        string[] words = line.Split(' ', 2);
        GameController3 controller = Object.FindObjectOfType<GameController3>();
        // The lookup is by name alone, so a method name with overloads throws
        // AmbiguousMatchException.
        MethodInfo method = typeof(GameController3).GetMethod(words[0]);
        if (words[0] == "key")
        {
            // The key counts as down for exactly one frame, because Engine.Frame empties
            // Input.keys at its end.
            Input.keys.Add(Enum.Parse<KeyCode>(words[1]));
        }
        else if (words[0] == "type")
        {
            controller.nicknameField.text = words[1];
        }
        else if (method != null)
        {
            // Each parameter gets the one argument converted to its type, so "SetPause true"
            // passes true. With no argument each parameter takes its default, as for a bare
            // "SirenTaked".
            method.Invoke(controller, method.GetParameters().Select(p => words.Length > 1 ? Convert.ChangeType(words[1], p.ParameterType) : p.DefaultValue).ToArray());
        }
        // "wait 2" advances game time by 2 seconds times timeScale in one frame. Any other command
        // runs a zero-second frame, which still steps coroutines waiting a frame but not timed
        // waits.
        Engine.Frame(words[0] == "wait" ? float.Parse(words[1]) : 0);
        string screen = $"scene {SceneManager.GetActiveScene().name}, timeScale {Time.timeScale}, audio paused {AudioListener.pause}\n";
        // The controller is found again, since the command may have reloaded the scene and
        // destroyed the old one. Outside Driving there is none, and only the first line is
        // returned.
        controller = Object.FindObjectOfType<GameController3>();
        if (controller)
        {
            Transform car = controller.GetPlayerCar();
            Room room = PhotonMatchmaker.room;
            // This lists the names of active objects in creation order, which the tests match as
            // substrings, as in "commonCanvas, FreightMission, truck, Siren".
            screen += "active: " + string.Join(", ", Object.FindObjectsOfType<Transform>().Select(t => t.gameObject.name))
                + (car ? $"\ncar {car.gameObject.name} at {car.position}, angles {car.eulerAngles}" + State(car.GetComponent<Rigidbody>(), controller.carController, car.GetComponent<Gasoline>(), car.GetComponent<AudioSource>()) : "")
                + State(Object.FindObjectOfType<Mission>(), controller.cameraController, RCC_Settings.Instance)
                + $"\nphoton: connected {PhotonMatchmaker.connected}, version {PhotonMatchmaker.version}, room {room?.type} {room?.level} for {room?.maxPlayers}: "
                + string.Join("; ", room?.players.Select(p => p.data) ?? new string[0]) + "\n";
        }
        return screen;
    }

    /// <summary>
    /// Only public fields declared on the object's own type are listed, so inherited fields and
    /// properties are left out. Gasoline prints "capacity 60, fuel 60, consumptionPerSecond 0.05,
    /// rewardFuel 20", and an Object field prints its object's name.
    /// </summary>
    private static string State(params Object[] states) => string.Concat(states.Select(o => $"\n{o.GetType().Name}: " + string.Join(", ", o.GetType().GetFields(OWN).Select(f => $"{f.Name} {f.GetValue(o)}"))));

    /// <summary>
    /// A component gets Awake as soon as it is added to an active object, so GameController3 wakes
    /// before the fields below are set. Its Start runs only in the first frame, after the whole
    /// layout exists.
    /// </summary>
    private static void LayOut()
    {
        // The prefabs are assets, so they sit under an inactive object.
        GameObject prefabs = Place("Prefabs", null, false);
        // These are registered before any component is added, so Awake or Start can load them
        // through Resources.Load.
        Resources.assets["ContentSettings"] = new ContentSettings { cars = new[] { Car("sedan", prefabs), Car("truck", prefabs) } };
        Resources.assets["MultiplayerSettings"] = new MultiplayerSettings();
        Resources.assets["RCC_Settings"] = new RCC_Settings();

        GameController3 controller = Place("GameController", null).AddComponent<GameController3>();
        controller.dynamicMass = true;
        // The spawn parents sit at z 50 and 100, and each gets children at local x 20, 40 and 60.
        // So single-player point 1 is at (40, 0, 50).
        controller.singlePlayerSpawnPoints = Place("SinglePlayerSpawnPoints", null, true, 50).transform;
        controller.multiplayerSpawnPoints = Place("MultiplayerSpawnPoints", null, true, 100).transform;
        for (int i = 1; i < 4; i++)
        {
            Place("Spawn", controller.singlePlayerSpawnPoints.gameObject, true, 0, i * 20);
            Place("Spawn", controller.multiplayerSpawnPoints.gameObject, true, 0, i * 20).AddComponent<SpawnPointController>();
        }
        controller.cameraController = Place("Camera", null).AddComponent<RCC_Camera>();
        controller.sirenClips = new[] { new AudioClip { name = "siren 1" }, new AudioClip { name = "siren 2" } };
        foreach (string name in new[] { "singlePlayerContent", "multiplayerCanvas", "nicknameUI", "preloader", "commonCanvas", "navigatorMain" })
        {
            // These fields are set by name. multiplayerCanvas comes before nicknameUI and
            // preloader in the list because it becomes their parent.
            typeof(GameController3).GetField(name).SetValue(controller, Place(name, name == "nicknameUI" || name == "preloader" ? controller.multiplayerCanvas : null));
        }
        controller.nicknameField = Place("nicknameField", controller.nicknameUI).AddComponent<InputField>();
        GuiController3 gui = controller.commonCanvas.AddComponent<GuiController3>();
        // Each GuiController3 field gets an inactive child named after it, and a Transform field
        // gets that child's transform. A name shows on the screen only once something activates
        // it.
        foreach (FieldInfo field in typeof(GuiController3).GetFields(OWN))
        {
            GameObject shown = Place(field.Name, gui.gameObject, false);
            field.SetValue(gui, field.FieldType == typeof(Transform) ? shown.transform : shown);
        }
        Place("FreightMission", null).AddComponent<Mission>();
    }

    /// <summary>
    /// The multiplayer model is named with " (multiplayer)" appended to the id, as in "truck
    /// (multiplayer)".
    /// </summary>
    private static CarInfo Car(string id, GameObject prefabs) => new CarInfo { id = id, gameModel = CarModel(id, prefabs), multiplayerModel = CarModel(id + " (multiplayer)", prefabs) };

    private static GameObject CarModel(string name, GameObject prefabs)
    {
        // Under the inactive Prefabs object the model gets no Awake, Start or Update and is not
        // found by FindObjectsOfType; only its active copies act.
        GameObject car = Place(name, prefabs);
        car.AddComponent<Gasoline>();
        car.AddComponent<Rigidbody>();
        car.AddComponent<RCC_CarControllerV3>();
        car.AddComponent<ProfileHolder>();
        car.AddComponent<AudioSource>();
        car.AddComponent<Horn>().hornClip = new AudioClip { name = "horn" };
        GameObject siren = Place("Siren", car);
        siren.AddComponent<Siren>();
        siren.AddComponent<AudioSource>().enabled = false;
        // SirenModel must be child 0 and SirenLights child 1, the indices Siren reads.
        Place("SirenModel", siren, false);
        Place("SirenLights", siren, false);
        Place("Hands", car).AddComponent<hands>();
        return car;
    }

    /// <summary>
    /// The argument order puts z before x, so Place(n, p, true, 0, 40) sits at local (40, 0, 0).
    /// </summary>
    private static GameObject Place(string name, GameObject parent, bool active = true, float z = 0, float x = 0)
    {
        GameObject placed = new GameObject(name);
        placed.SetActive(active);
        placed.transform.SetParent(parent?.transform, false);
        placed.transform.localPosition = new Vector3(x, 0, z);
        return placed;
    }

    private const BindingFlags OWN = BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly;
}
