/*
 * Runs a driving scene in single-player or multiplayer free-ride mode, as chosen by the
 * "game_type" value held in SceneTransaction. In single-player, Start spawns the player's car at a
 * child of a spawn-point container. In multiplayer, Start connects first and waits; matchmaker
 * events then switch the canvases, show a nickname prompt, and spawn the car at a random free
 * spawn point once a room is joined. InitializePlayer stores the car transform and controller that
 * the UI handlers (pause, lights, blinkers, siren, gears, reset) act on later, so those handlers
 * expect a car to exist. Pausing freezes time only outside multiplayer, and every scene exit
 * unpauses first.
 */
using OG;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameController3 : PhotonMatchmakerBehaviour
{
    /// <summary>
    /// Key under which SceneTransaction carries the single-player spawn index.
    /// </summary>
    public const string SPAWN_POSITION_TAG = "spawn_pos";

    #region Settings
    [Space]
    public int defaultSingplePlayerSpawnPoint;
    /// <summary>
    /// The children of this transform are the single-player spawn points; Start adds a child named
    /// "0" when there are none, so GetChild(0) always has a target.
    /// </summary>
    public Transform singlePlayerSpawnPoints;
    [Space]
    public RCC_Camera cameraController;

    public bool enableGasoline = false;
    [Space]
    public bool dynamicMass = false;
    [Header("Multiplayer")]
    public GameType defaultGameType = GameType.SINGLE_COMPANY_EMPLOYEE;
    [Space]
    public Transform multiplayerSpawnPoints;
    #endregion // Settings

    #region Objects
    [Space]
    public GameObject singlePlayerContent;
    [Space]
    public GameObject multiplayerCanvas;
    public GameObject commonCanvas;
    [Space]
    public GameObject nicknameUI;
    public GameObject preloader;
    public InputField nicknameField;
    [Space]
    public GameObject navigatorMain;
    #endregion // Objects

    public RaceInfo[] raceInfo = new RaceInfo[0];

    private bool isPause;
    private GuiController3 guiCtrl;

    /// <summary>
    /// Minimum number of real-time seconds between two accepted ResetCar calls.
    /// </summary>
    public float resetCarDelaySeconds = 2;

    /// <summary>
    /// Null until InitializePlayer or SetPlayerCar assigns it; ResetCar, UpdateHands and
    /// OnFreightMissionComplete dereference it without a check.
    /// </summary>
    private Transform car;
    /// <summary>
    /// Starts at 0, so the first reset is accepted only once realtimeSinceStartup exceeds
    /// resetCarDelaySeconds.
    /// </summary>
    private float lastResetTime;
    private ContentSettings contentSettings;

    /// <summary>
    /// Applied to the car's Rigidbody only when dynamicMass is true.
    /// </summary>
    public float massValue = 1500;

    public RCC_CarControllerV3 carController { get; internal set; }
    public Gasoline gasoline { get; internal set; }

    /// <summary>
    /// Re-read on every access; when no "game_type" is stored, defaultGameType decides, and only
    /// MULTIPLAYER_FREE_RIDE counts as multiplayer.
    /// </summary>
    public bool IsMultiplayer => SceneTransaction.Instance.Get("game_type", defaultGameType) == GameType.MULTIPLAYER_FREE_RIDE;

    [Space]
    public AudioClip[] sirenClips = new AudioClip[0];

    private void Start()
    {
        contentSettings = ContentSettings.Instance;

        // Time.timeScale is global and survives scene loads, so it is reset here in case PauseTime
        // froze it earlier.
        Time.timeScale = 1;
        if (singlePlayerSpawnPoints && singlePlayerSpawnPoints.childCount == 0)
        {
            GameObject singleSpawnPoint = new GameObject("0");
            singleSpawnPoint.transform.SetParent(singlePlayerSpawnPoints, false);
        }
        bool isMultiplayer = IsMultiplayer;

        if (nicknameField)
        {
            nicknameField.text = PlayerInfo.Nickname;
        }
        if (isMultiplayer)
        {
            Connect(MultiplayerSettings.Instance.version);
        }
        else
        {
            int spawnPoint = SceneTransaction.Instance.GetInt(SPAWN_POSITION_TAG, defaultSingplePlayerSpawnPoint);
            // An index outside the children falls back to child 0; for example, index 5 or -1 with
            // three children both spawn at child 0.
            Transform pos = spawnPoint >= 0 && spawnPoint < singlePlayerSpawnPoints.childCount ? singlePlayerSpawnPoints.GetChild(spawnPoint) : singlePlayerSpawnPoints.GetChild(0);
            InitializePlayer(pos.position, pos.rotation);
        }
        if (singlePlayerContent)
        {
            singlePlayerContent.SetActive(!isMultiplayer);
        }
        if (multiplayerCanvas)
        {
            multiplayerCanvas.SetActive(isMultiplayer);
        }
        if (commonCanvas)
        {
            commonCanvas.SetActive(!isMultiplayer);
        }
        // The preloader stays up in multiplayer until a CONNECTED or failure event hides it.
        preloader.SetActive(isMultiplayer);
        nicknameUI.SetActive(false);
        if (navigatorMain)
        {
            navigatorMain.SetActive(false);
        }
    }

    private void OnEnable()
    {
        // Paired with the unsubscribe in OnDisable, so a disabled or destroyed controller receives
        // no reward callbacks.
        AdsManagerV2.onRewardWatched += OnPlayerWatchedRewardVideo;
    }

    private void OnDisable()
    {
        AdsManagerV2.onRewardWatched -= OnPlayerWatchedRewardVideo;
    }

    /// <summary>
    /// Called from the nickname UI. It saves the nickname, the current car and its tuning state on
    /// the Photon player holder, then asks to join a free-ride room for the current scene.
    /// </summary>
    public void OnNicknameEntered()
    {
        PlayerInfo.Nickname = nicknameField.text;

        PhotonPlayerHolder player = PhotonMatchmaker.Player;
        player.Nickname = PlayerInfo.Nickname;
        player.Car = PlayerInfo.CurrentCar;
        var car = contentSettings.FindCarById(PlayerInfo.CurrentCar);
        if (car != null)
        {
            // If the car id is not found, TuningState is left at whatever value it already had.
            player.TuningState = CarTuningController.TuningStateOf(car);
        }
        player.Save();

        JoinRace(RoomType.FREE_RIDE, SceneManager.GetActiveScene().name, MultiplayerSettings.Instance.maxPlayersInRoom);

        preloader.SetActive(true);
    }

    protected override void OnMatchmakerEvent<T>(MatchmakerEventType e, T arg)
    {
        // The base handler runs before this scene's UI reacts.
        base.OnMatchmakerEvent(e, arg);

        switch (e)
        {
            // The multiplayer car is spawned only here, so it exists only after a room has been
            // joined.
            case MatchmakerEventType.ROOM_JOINED:
                multiplayerCanvas.SetActive(false);
                commonCanvas.SetActive(true);
                InitializePhotonPlayer();
                break;
            case MatchmakerEventType.SWITCH_ROOM_STARTED:
                multiplayerCanvas.SetActive(true);
                commonCanvas.SetActive(false);
                preloader.SetActive(true);
                nicknameUI.SetActive(false);
                break;
            // A failure and a fresh connection are handled the same way: the prompt reappears so
            // the player can submit a nickname and try again.
            case MatchmakerEventType.FAIL_TO_JOIN_ROOM:
            case MatchmakerEventType.FAIL_TO_CREATE_ROOM:
            case MatchmakerEventType.CONNECTED:
                preloader.SetActive(false);
                nicknameUI.SetActive(true);
                break;
            case MatchmakerEventType.DISCONNECTED:
                SceneLoader.LoadScene(OGScene.GARAGE, true, true);
                break;
        }
    }

    private void OnPlayerWatchedRewardVideo()
    {
        carController.GetComponent<Gasoline>().FuelReward();
    }

    private void InitializePhotonPlayer()
    {
        Transform pos;
        // Int Random.Range excludes its upper bound, so it draws indices 0..childCount-1; the loop
        // retries until it finds a point whose SpawnPointController reports it is not occupied.
        do
        {
            pos = multiplayerSpawnPoints.GetChild(Random.Range(0, multiplayerSpawnPoints.childCount));
        } while (pos.GetComponent<SpawnPointController>().IsOccupied);
        InitializePlayer(pos.position, pos.rotation, true);
    }

    private void InitializePlayer(Vector3 position, Quaternion rotation, bool isMultiplayer = false)
    {
        Debug.Log("Initialize player");
        if (commonCanvas)
        {
            commonCanvas.SetActive(true);
        }
        GameObject player = null;

        var playerCar = contentSettings.FindCarById(PlayerInfo.CurrentCar);
        // An unknown car id falls back to the first car in ContentSettings.
        if (playerCar == null)
        {
            playerCar = contentSettings.cars[0];
        }
        if (isMultiplayer)
        {
            player = playerCar.InstantiateMultiplayerModel(position, rotation, OriginalPaint.VehicleControllerType.PHOTON_NETWORKING);
        }
        else
        {
            player = playerCar.InstantiateGameModel(position, rotation);
        }
        // Fuel use is on only when enableGasoline is set, and the Gasoline component must exist on
        // every car model.
        player.GetComponent<Gasoline>().enabled = enableGasoline;
        if (dynamicMass)
        {
            player.GetComponent<Rigidbody>().mass = massValue;
        }
        // The GUI controller is looked up here, so the gear, siren and dialog handlers work only
        // after a car has been spawned.
        guiCtrl = FindObjectOfType<GuiController3>();
        carController = player.GetComponent<RCC_CarControllerV3>();
        gasoline = player.GetComponent<Gasoline>();
        car = player.transform;
        player.GetComponent<ProfileHolder>().enabled = false;

        cameraController.playerCar = car;
        // Every Mission in the scene is given the car transform, including missions that are
        // inactive in singlePlayerContent.
        var missions = FindObjectsOfType<Mission>();
        foreach (var mission in missions)
        {
            mission.SetPlayer(car);
        }
        // Runs last because it needs both car and cameraController to be set.
        UpdateHands();
    }

    /// <summary>
    /// Replaces only the transform; carController and gasoline still refer to the spawned car.
    /// </summary>
    public void SetPlayerCar(Transform car)
    {
        this.car = car;
    }

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            SetPause(!isPause);
        }
    }

    /// <summary>
    /// isPause flips even in multiplayer, although PauseTime and UnpauseTime change nothing there.
    /// </summary>
    public void SetPause(bool value)
    {
        isPause = value;
        if (isPause)
        {
            PauseTime();
        }
        else
        {
            UnpauseTime();
        }
    }

    private void PauseTime()
    {
        if (IsMultiplayer)
        {
            return;
        }
        Time.timeScale = Constants.FREEZE_TIME;
        AudioListener.pause = true;
    }

    private void UnpauseTime()
    {
        if (IsMultiplayer)
        {
            return;
        }
        Time.timeScale = 1;
        AudioListener.pause = false;
    }

    /// <summary>
    /// Each scene exit unpauses first so a frozen timeScale and a paused AudioListener do not carry
    /// into the next scene.
    /// </summary>
    public void RestartGame()
    {
        UnpauseTime();
        if (IsMultiplayer)
        {
            Disconnect();
        }
        SceneLoader.LoadScene(SceneManager.GetActiveScene().buildIndex, true, true);
    }

    public void LoadGarage()
    {
        UnpauseTime();
        if (IsMultiplayer)
        {
            Disconnect();
        }
        SceneLoader.LoadScene(OGScene.GARAGE, true, true);
    }
    public void LoadMenu()
    {
        UnpauseTime();
        if (IsMultiplayer)
        {
            Disconnect();
        }
        SceneLoader.LoadScene(OGScene.MENU, true, true);
    }

    public void OnBtnContinue()
    {
        SetPause(false);
    }

    /// <summary>
    /// Tests car but writes through carController, which InitializePlayer sets together with car.
    /// </summary>
    public void SetCarDamage(bool damage)
    {
        if (car)
        {
            carController.useDamage = damage;
        }
    }

    public void SetManualTransmission(bool manualTransmission)
    {
        // Manual transmission turns off RCC auto-reverse and shows the gear button; automatic does
        // the opposite.
        RCC_Settings.Instance.autoReverse = !manualTransmission;
        guiCtrl.btnGears.gameObject.SetActive(manualTransmission);
    }

    public void SetControlType(int controlType)
    {
        RCC_Settings rccSettings = RCC_Settings.Instance;
        switch ((ControlTypeEnum)controlType)
        {
            case ControlTypeEnum.Accelerometr:
                rccSettings.useAccelerometerForSteering = true;
                rccSettings.useSteeringWheelForSteering = false;
                break;
            case ControlTypeEnum.Arrows:
                rccSettings.useAccelerometerForSteering = false;
                rccSettings.useSteeringWheelForSteering = false;
                break;
            case ControlTypeEnum.SteeringWheel:
                rccSettings.useAccelerometerForSteering = false;
                rccSettings.useSteeringWheelForSteering = true;
                break;
        }
    }

    public void ResetCar()
    {
        // With a delay of 2 and a last reset at 10.0, a call at 11.5 is ignored, a call at exactly
        // 12.0 is also ignored because the comparison is strict, and a call at 12.1 is accepted.
        if (lastResetTime + resetCarDelaySeconds < Time.realtimeSinceStartup)
        {
            lastResetTime = Time.realtimeSinceStartup;
            // Keeps only the yaw and zeroes pitch and roll, which rights a tipped car without
            // moving it.
            car.rotation = Quaternion.Euler(0, car.eulerAngles.y, 0);
        }
    }

    public void NextCameraMode()
    {
        cameraController.ChangeCamera();
        UpdateHands();
        guiCtrl.cameraTPSFreeHelp.gameObject.SetActive(cameraController.cameraMode == RCC_Camera.CameraMode.ORBIT);
    }

    private void UpdateHands()
    {
        // Passing true also finds an inactive hands object, so it can be shown again when the FPS
        // mode returns.
        hands hands = car.GetComponentInChildren<hands>(true);
        if (hands)
        {
            hands.gameObject.SetActive(cameraController.cameraMode == RCC_Camera.CameraMode.FPS);
        }
    }

    /// <summary>
    /// Turning off clears the indicators only if emergency mode is current; with the left blinker
    /// on, SetEmergencyActive(false) leaves the left blinker alone. The two blinker methods below
    /// follow the same rule.
    /// </summary>
    public void SetEmergencyActive(bool value)
    {
        if (value)
        {
            carController.indicatorsOn = RCC_CarControllerV3.IndicatorsOn.All;
        }
        else if (carController.indicatorsOn == RCC_CarControllerV3.IndicatorsOn.All)
        {
            carController.indicatorsOn = RCC_CarControllerV3.IndicatorsOn.Off;
        }
    }

    public void SetLeftBlinkerActive(bool value)
    {
        if (value)
        {
            carController.indicatorsOn = RCC_CarControllerV3.IndicatorsOn.Left;
        }
        else if (carController.indicatorsOn == RCC_CarControllerV3.IndicatorsOn.Left)
        {
            carController.indicatorsOn = RCC_CarControllerV3.IndicatorsOn.Off;
        }
    }

    public void SetRightBlinkerActive(bool value)
    {
        if (value)
        {
            carController.indicatorsOn = RCC_CarControllerV3.IndicatorsOn.Right;
        }
        else if (carController.indicatorsOn == RCC_CarControllerV3.IndicatorsOn.Right)
        {
            carController.indicatorsOn = RCC_CarControllerV3.IndicatorsOn.Off;
        }
    }

    public void SetFrontLightsActive(bool value)
    {
        carController.highBeamHeadLightsOn = value;
    }

    public void SetHorn()
    {
        carController.GetComponentInChildren<Horn>().PlayHorn();
    }

    public void ReleaseHorn()
    {
        carController.GetComponentInChildren<Horn>().StopHorn();
    }

    public void OnBtnSirene()
    {
        Siren siren = carController.GetComponentInChildren<Siren>();
        if (siren)
        {
            siren.SetSirenActive(!siren.Active);
        }
    }

    /// <summary>
    /// 1 calls ChangingGear(0) and -1 calls ChangingGear(-1), but only when currentGear is 0; any
    /// other value does nothing.
    /// </summary>
    public void ChangeGear(int gear)
    {
        switch(gear)
        {
            case 1:
                if (carController.currentGear == 0)
                {
                    carController.StartCoroutine(carController.ChangingGear(0));
                }
                break;
            case -1:
                if (carController.currentGear == 0)
                {
                    carController.StartCoroutine(carController.ChangingGear(-1));
                }
                break;
        }
    }

    public void OnRaceStartButtonClick()
    {

    }
    /// <summary>
    /// Makes a web request to decide which dialog to show: a request error opens the no-connection
    /// dialog, and a success opens the no-video dialog.
    /// </summary>
    private IEnumerator CheckInternetConnection()
    {
        WWW www = new WWW("http://google.com");
        yield return www;
        if (www.error != null)
        {
            guiCtrl.noConnectionDialog.SetActive(true);
        }
        else
        {
            guiCtrl.noVideoDialog.SetActive(true);
        }
    }

    public void ShowRefuelRewardVideo()
    {
        // ShowRewardedVideo returning false means no ad was shown, so the connectivity check picks
        // the explanation for the player.
        if (!AdsManagerV2.Instance.ShowRewardedVideo(AdShowingType.USE_ORDER))
        {
            StartCoroutine(CheckInternetConnection());
        }
    }

    public void RefuelWithCans()
    {
        guiCtrl.refuelWithCansDialog.SetActive(true);
    }

    public void OnFreightMissionComplete()
    {
        car.GetComponent<Gasoline>().BuyGasoline();
    }

    /// <summary>
    /// Shows the siren button, spawns the siren and swaps the horn for a random siren clip. A
    /// positive time schedules SirenEnded after that many seconds; 0 keeps the siren on until
    /// SirenEnded is called.
    /// </summary>
    public void SirenTaked(float time = 0)
    {
        guiCtrl.sirenBtn.SetActive(true);
        carController.GetComponentInChildren<Siren>().Spawn();
        if (sirenClips.Length > 0)
        {
            carController.GetComponentInChildren<Horn>().SetCustomHorn(sirenClips[Random.Range(0, sirenClips.Length)]);
        }
        if (time > 0)
        {
            StartCoroutine(DisableSiren(time));
        }
    }

    /// <summary>
    /// Reverses SirenTaked by hiding the button, detaching the siren and restoring the horn.
    /// </summary>
    public void SirenEnded()
    {
        guiCtrl.sirenBtn.SetActive(false);
        carController.GetComponentInChildren<Siren>().Detach();
        carController.GetComponentInChildren<Horn>().Reset();
    }

    public Transform GetPlayerCar()
    {
        return car;
    }

    private IEnumerator DisableSiren(float delay)
    {
        // WaitForSeconds counts scaled time, so a pause set by PauseTime also holds back the
        // siren's end.
        yield return new WaitForSeconds(delay);
        SirenEnded();
    }
}

public enum GameType
{
    SINGLE_COMPANY_EMPLOYEE, MULTIPLAYER_FREE_RIDE
}

/// <summary>
/// The declaration order gives the ints that SetControlType casts: 0 is Accelerometr, 1 is Arrows
/// and 2 is SteeringWheel.
/// </summary>
public enum ControlTypeEnum
{
    Accelerometr, Arrows, SteeringWheel
}
