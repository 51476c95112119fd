using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading.Tasks;
using OG;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class DrivingTests
{
    private static GameController3 Game => Object.FindObjectOfType<GameController3>();

    private static string Start(params string[] args)
    {
        PhotonMatchmaker.room = null;
        PhotonMatchmaker.rooms.Clear();
        Host.Start(new[] { "game_type=SINGLE_COMPANY_EMPLOYEE", "spawn_pos=0", "car=sedan" }.Concat(args).ToArray());
        return Run("wait 0");
    }

    private static string Run(params string[] commands) => commands.Aggregate("", (_, command) => Host.Command(command));

    [Fact]
    public void SinglePlayerSpawnsTheChosenCarAtItsPoint()
    {
        string screen = Start("spawn_pos=1", "car=truck");
        Assert.All(new[] { "Camera, SinglePlayerContent, CommonCanvas, FreightMission, truck, Siren\n", "at (40, 0, 50)", "mass 1500", "player truck", "playerCar truck" }, s => Assert.Contains(s, screen));
        Assert.Contains("fuel 60", Run("wait 9"));
    }

    [Fact]
    public void UnknownSpawnPointsAndCarsFallBack()
    {
        Assert.Contains("car sedan at (20, 0, 50)", Start("spawn_pos=3", "car=bus"));
        Assert.Contains("car sedan at (20, 0, 50)", Start("spawn_pos=-1"));
        Host.Start();
        while (Game.singlePlayerSpawnPoints.childCount > 0)
        {
            Game.singlePlayerSpawnPoints.GetChild(0).SetParent(null, false);
        }
        Assert.Contains("car sedan at (0, 0, 50)", Run("wait 0"));
    }

    [Fact]
    public void PauseFreezesTimeAndAudioOnlyInSinglePlayer()
    {
        Start();
        Assert.Contains("timeScale 0, audio paused True", Run("key Escape"));
        Assert.Contains("timeScale 1, audio paused False", Run("key Escape", "SetPause true", "OnBtnContinue"));
        Start("game_type=MULTIPLAYER_FREE_RIDE");
        Assert.Contains("timeScale 1, audio paused False", Run("SetPause true"));
    }

    [Theory]
    [InlineData("RestartGame", "Driving")]
    [InlineData("LoadGarage", "Garage")]
    [InlineData("LoadMenu", "Menu")]
    public void LeavingRestoresTimeAndAudioThenLoadsTheScene(string command, string scene)
    {
        Start();
        GameController3 game = Game;
        Assert.StartsWith($"scene {scene}, timeScale 1, audio paused False", Run("SetPause true", command));
        Assert.False(game);
    }

    [Fact]
    public void FreeRideJoinsTheRoomAndSpawnsAtAFreePoint()
    {
        PlayerPrefs.SetString("truck", "red");
        Assert.Contains("Preloader", Start("game_type=MULTIPLAYER_FREE_RIDE", "car=truck"));
        Transform points = Game.multiplayerSpawnPoints;
        Object.Instantiate(ContentSettings.Instance.cars[0].gameModel, points.GetChild(0).position, default);
        Object.Instantiate(ContentSettings.Instance.cars[0].gameModel, points.GetChild(2).position, default);
        Assert.Contains("NicknameUI", Run("wait 0"));
        string screen = Run("type Ann", "OnNicknameEntered");
        Assert.Contains("car truck (multiplayer) at (40, 0, 100)", screen);
        Assert.Contains("version 1.0, room FREE_RIDE Driving for 8: [Nickname, Ann], [Car, truck], [TuningState, red]", screen);
        Assert.Contains(Game.GetPlayerCar().gameObject, PhotonMatchmaker.room.objects);
        Assert.Contains("MultiplayerCanvas, Preloader", Run("OnNicknameEntered"));
    }

    [Fact]
    public void FailedJoinsPromptAgainAndDisconnectsLeave()
    {
        Start("game_type=MULTIPLAYER_FREE_RIDE");
        Run("wait 0");
        PhotonMatchmaker.connected = false;
        Assert.Contains("MultiplayerCanvas, NicknameUI, NicknameField, Freight", Run("OnNicknameEntered"));
        PhotonMatchmaker.connected = true;
        Assert.Contains("scene Menu", Run("OnNicknameEntered", "LoadMenu"));
        Assert.Equal((false, 0), (PhotonMatchmaker.connected, PhotonMatchmaker.rooms.Single().players.Count));
        Start("game_type=MULTIPLAYER_FREE_RIDE");
        Game.Disconnect();
        Assert.Contains("scene Garage", Run("wait 0"));
    }

    [Fact]
    public void DrivingSettingsFollowTheButtons()
    {
        Start();
        Assert.Contains("useDamage False", Run("SetCarDamage false"));
        Assert.Contains("useDamage True", Run("SetCarDamage true"));
        Assert.Contains("btnGears", Run("SetManualTransmission true"));
        Assert.Contains("autoReverse False", Run("wait 0"));
        Assert.DoesNotContain("btnGears", Run("SetManualTransmission false"));
        foreach (string steering in new[] { "0True, useSteeringWheelForSteering False", "2False, useSteeringWheelForSteering True", "9False, useSteeringWheelForSteering True", "1False, useSteeringWheelForSteering False" })
        {
            Assert.Contains("autoReverse True, useAccelerometerForSteering " + steering[1..], Run("SetControlType " + steering[0]));
        }
    }

    [Fact]
    public void ResetCarRightsTheCarAtMostOnceInItsDelay()
    {
        Start();
        foreach (string wait in new[] { "3 (0, 30, 0)", "0 (80, 30, 0)", "2.5 (0, 30, 0)" })
        {
            Game.GetPlayerCar().rotation = Quaternion.Euler(80, 30, 0);
            Assert.Contains("angles " + wait[(wait.IndexOf(' ') + 1)..], Run("wait " + wait.Split(' ')[0], "ResetCar"));
        }
    }

    [Fact]
    public void CameraModesShowHandsOnlyInFpsAndHelpOnlyInOrbit()
    {
        Assert.DoesNotContain("Hands", Start());
        foreach (string shown in new[] { "FPS Hands", "ORBIT cameraTPSFreeHelp", "TPS" })
        {
            string screen = Run("NextCameraMode");
            Assert.Contains("cameraMode " + shown.Split(' ')[0], screen);
            Assert.Equal((shown.Contains("Hands"), shown.Contains("Help")), (screen.Contains("Hands"), screen.Contains("Help")));
        }
    }

    [Fact]
    public void IndicatorsClearOnlyThemselvesAndLightsFollow()
    {
        Start();
        Assert.Contains("indicatorsOn Left", Run("SetLeftBlinkerActive true", "SetRightBlinkerActive false"));
        Assert.Contains("indicatorsOn All", Run("SetEmergencyActive true", "SetLeftBlinkerActive false"));
        Assert.Contains("indicatorsOn Off, highBeamHeadLightsOn True", Run("SetEmergencyActive false", "SetFrontLightsActive true"));
    }

    [Fact]
    public void HornPlaysItsClipWhileHeld()
    {
        Start();
        Assert.Contains("clip horn, isPlaying True", Run("SetHorn"));
        Assert.Contains("isPlaying False", Run("ReleaseHorn"));
    }

    [Fact]
    public void TakenSirenSwapsTheHornAndEndsAfterItsTime()
    {
        Start();
        Assert.Contains("sirenBtn, FreightMission, sedan, Siren, SirenModel, SirenLights", Run("SirenTaked 2", "OnBtnSirene"));
        Assert.Contains("clip siren", Run("SetHorn"));
        Assert.Contains("SirenLights", Run("wait 1.5", "OnBtnSirene", "OnBtnSirene"));
        Assert.Contains("Siren\n", Run("wait 0.6"));
        Assert.Contains("clip horn", Run("SetHorn"));
        Assert.Contains("sirenBtn", Run("SirenTaked", "wait 9"));
        Assert.DoesNotContain("sirenBtn", Run("SirenEnded"));
        Game.carController.GetComponentInChildren<Siren>().transform.SetParent(null, false);
        Run("OnBtnSirene");
    }

    [Fact]
    public void ChangeGearReversesAndDrivesFromGearZero()
    {
        Start();
        Assert.Contains("currentGear 0, direction -1", Run("ChangeGear -1", "wait 1"));
        Assert.Contains("currentGear 0, direction 1", Run("ChangeGear 1", "wait 1"));
    }

    [Fact]
    public void RefuelVideoTellsWhyItCannotPlayAndRewardsWhenWatched()
    {
        Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:47391");
        Start();
        Assert.Contains("noConnectionDialog, Freight", Run("ShowRefuelRewardVideo"));
        TcpListener proxy = new TcpListener(IPAddress.Loopback, 47391);
        proxy.Start();
        Task.Run(() => proxy.AcceptSocket().Send("HTTP/1.1 200 OK\r\nContent-Length: 0\r\n\r\n"u8));
        Assert.Contains("noVideoDialog", Run("ShowRefuelRewardVideo"));
        proxy.Stop();
        Game.gasoline.fuel = 10;
        AdsManagerV2.Instance.LoadRewardedVideo();
        Assert.Contains("fuel 30", Run("ShowRefuelRewardVideo"));
        Game.enabled = false;
        AdsManagerV2.Instance.LoadRewardedVideo();
        Assert.Contains("fuel 30", Run("ShowRefuelRewardVideo"));
    }

    [Fact]
    public void CansDialogAndFreightRefillAndTheTankDrainsOnlyWhenEnabled()
    {
        Start();
        Assert.Contains("refuelWithCansDialog", Run("RefuelWithCans"));
        Game.gasoline.fuel = 5;
        Assert.Contains("fuel 60", Run("OnFreightMissionComplete"));
        Game.gasoline.enabled = true;
        Assert.Contains("fuel 55", Run("wait 100"));
    }
}
