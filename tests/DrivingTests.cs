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

    /// <summary>
    /// After what the garage chose, each step is a command, then after ">" what the screen shows, or
    /// after ">!" what it doesn't.
    /// </summary>
    [Theory]
    [InlineData("", "key Escape>timeScale 0, audio paused True", "key Escape>timeScale 1, audio paused False", "SetPause true>timeScale 0", "OnBtnContinue>timeScale 1, audio paused False")]
    [InlineData("game_type=MULTIPLAYER_FREE_RIDE", "key Escape>timeScale 1, audio paused False", "Disconnect>scene Garage")]
    [InlineData("", "SetCarDamage false>useDamage False", "SetCarDamage true>useDamage True", "SetManualTransmission true>btnGears", "wait 0>autoReverse False",
        "SetManualTransmission false>!btnGears", "SetControlType 0>Steering True, useSteeringWheelForSteering False", "SetControlType 2>Steering False, useSteeringWheelForSteering True",
        "SetControlType 9>useSteeringWheelForSteering True", "SetControlType 1>autoReverse True, useAccelerometerForSteering False, useSteeringWheelForSteering False")]
    [InlineData("", "wait 0>!Hands", "NextCameraMode>FPS", "wait 0>Hands", "wait 0>!Help", "NextCameraMode>ORBIT", "wait 0>!Hands", "wait 0>Help", "NextCameraMode>TPS", "wait 0>!Help")]
    [InlineData("", "SetLeftBlinkerActive true>Left", "SetRightBlinkerActive false>Left", "SetEmergencyActive true>All", "SetLeftBlinkerActive false>All", "SetEmergencyActive false>Off, highBeamHeadLightsOn False", "SetFrontLightsActive true>highBeamHeadLightsOn True")]
    [InlineData("", "SetHorn>clip horn, isPlaying True", "ReleaseHorn>isPlaying False")]
    [InlineData("", "SirenTaked 2>sirenBtn, FreightMission, sedan, Siren, SirenModel\n", "SetHorn>clip siren", "OnBtnSirene>SirenLights", "wait 1.5>SirenLights", "OnBtnSirene>SirenModel\n",
        "OnBtnSirene>SirenLights", "wait 0.6>Siren\n", "wait 0>!sirenBtn", "SetHorn>clip horn", "SirenTaked>sirenBtn", "wait 9>sirenBtn", "SirenEnded>!sirenBtn")]
    [InlineData("", "ChangeGear -1>currentGear 0, direction 1", "wait 1>currentGear 0, direction -1", "ChangeGear 1>direction -1", "wait 1>currentGear 0, direction 1")]
    [InlineData("", "RefuelWithCans>refuelWithCansDialog", "wait 99>fuel 60")]
    [InlineData("", "SetPause true>timeScale 0", "RestartGame>scene Driving, timeScale 1, audio paused False")]
    [InlineData("", "SetPause true>timeScale 0", "LoadGarage>scene Garage, timeScale 1, audio paused False")]
    [InlineData("", "SetPause true>timeScale 0", "LoadMenu>scene Menu, timeScale 1, audio paused False")]
    public void EachButtonAndKeyDoesItsJob(string chosen, params string[] steps)
    {
        Start(chosen.Split(" ", StringSplitOptions.RemoveEmptyEntries));
        foreach (string[] step in steps.Select(s => s.Split('>')))
        {
            Assert.True(Run(step[0]).Contains(step[1].TrimStart('!')) != step[1].StartsWith('!'), string.Join(" shows ", step));
        }
    }

    [Fact]
    public void SinglePlayerSpawnsTheChosenCarAtItsPointOrFallsBack()
    {
        string screen = Start("spawn_pos=1", "car=truck");
        Assert.All(new[] { "Camera, SinglePlayerContent, CommonCanvas, FreightMission, truck, Siren\n", "at (40, 0, 50)", "mass 1500", "player truck", "playerCar truck" }, s => Assert.Contains(s, screen));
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
    public void FreeRideJoinsTheRoomAndSpawnsAtAFreePoint()
    {
        PlayerPrefs.SetString("truck", "red");
        Assert.Contains("Preloader", Start("game_type=MULTIPLAYER_FREE_RIDE", "car=truck"));
        Transform points = Game.multiplayerSpawnPoints;
        GameObject parked = ContentSettings.Instance.cars[0].gameModel;
        Object.Instantiate(parked, points.GetChild(0).position, default);
        Object.Instantiate(parked, points.GetChild(2).position, default);
        Assert.Contains("NicknameUI", Run("wait 0"));
        string screen = Run("type Ann", "OnNicknameEntered");
        Assert.Contains("car truck (multiplayer) at (40, 0, 100)", screen);
        Assert.Contains("version 1.0, room FREE_RIDE Driving for 8: Ann, truck, red", screen);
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
    }

    [Fact]
    public void ResetCarRightsTheCarAtMostOnceInItsDelay()
    {
        Start();
        foreach (string wait in new[] { "3>(0, 30, 0)", "0>(80, 30, 0)", "2.5>(0, 30, 0)" })
        {
            Game.GetPlayerCar().rotation = Quaternion.Euler(80, 30, 0);
            Assert.Contains("angles " + wait.Split('>')[1], Run("wait " + wait.Split('>')[0], "ResetCar"));
        }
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
    public void FreightMissionFillsTheTankThatBurnsFuelWhenEnabled()
    {
        Start();
        Game.gasoline.fuel = 5;
        Assert.Contains("fuel 60", Run("OnFreightMissionComplete"));
        Game.gasoline.enabled = true;
        Assert.Contains("fuel 55", Run("wait 100"));
    }
}
