/*
 * Drives the driving scene through Host as a player would and checks the text screen after each
 * command. Start resets the audio pause and the Photon rooms, which are static and outlive a
 * scene, then loads Driving with single-player defaults. The theory runs a list of steps for each
 * case. Each fact first sets up state directly, such as removing spawn points, parking cars,
 * cutting the connection or pointing HTTP at a local listener, then asserts on the screen.
 */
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
    /// <summary>
    /// The controller is looked up on each use, since a reload replaces it.
    /// </summary>
    private static GameController3 Game => Object.FindObjectOfType<GameController3>();

    private static string Start(params string[] args)
    {
        AudioListener.pause = false;
        PhotonMatchmaker.room = null;
        PhotonMatchmaker.rooms.Clear();
        // Later arguments override these defaults, since each store keeps the last value set.
        Host.Start(new[] { "game_type=SINGLE_COMPANY_EMPLOYEE", "spawn_pos=0", "car=sedan" }.Concat(args).ToArray());
        // The first frame runs every Start before any step.
        return Run("wait 0");
    }

    /// <summary>
    /// Runs the commands in order and keeps only the last screen.
    /// </summary>
    private static string Run(params string[] commands) => commands.Aggregate("", (_, command) => Host.Command(command));

    // Steps: a command, then after each ">" what the screen shows, after ">!" what it doesn't.
    [Theory]
    [InlineData("spawn_pos=1 car=truck", "wait 99>car truck at (40, 0, 50)>mass 1500>player truck>playerCar truck>fuel 60>Camera, singlePlayerContent, commonCanvas, FreightMission, truck, Siren\n")]
    [InlineData("spawn_pos=3 car=bus", "wait 0>car sedan at (20, 0, 50)")]
    [InlineData("spawn_pos=-1", "wait 0>car sedan at (20, 0, 50)")]
    [InlineData("", "key Escape>timeScale 0, audio paused True", "key Escape>timeScale 1, audio paused False", "SetPause true>timeScale 0", "OnBtnContinue>timeScale 1, audio paused False")]
    [InlineData("game_type=MULTIPLAYER_FREE_RIDE", "key Escape>timeScale 1, audio paused False", "Disconnect>scene Garage")]
    [InlineData("", "SetCarDamage false>useDamage False", "SetCarDamage true>useDamage True", "SetManualTransmission true>btnGears>autoReverse False", "SetManualTransmission false>!btnGears>autoReverse True",
        "SetControlType 0>Steering True, useSteeringWheelForSteering False", "SetControlType 2>Steering False, useSteeringWheelForSteering True",
        "SetControlType 9>Steering False, useSteeringWheelForSteering True", "SetControlType 1>Steering False, useSteeringWheelForSteering False")]
    [InlineData("", "wait 0>!Hands", "NextCameraMode>FPS>Hands>!Help", "NextCameraMode>ORBIT>!Hands>Help", "NextCameraMode>TPS>!Help")]
    [InlineData("", "SetLeftBlinkerActive true>Left", "SetRightBlinkerActive false>Left", "SetEmergencyActive true>All", "SetLeftBlinkerActive false>All", "SetEmergencyActive false>Off, highBeamHeadLightsOn False", "SetFrontLightsActive true>highBeamHeadLightsOn True")]
    [InlineData("", "SetHorn>clip horn, isPlaying True", "ReleaseHorn>isPlaying False")]
    [InlineData("", "SirenTaked 2>sirenBtn>SirenModel\n", "SetHorn>clip siren", "OnBtnSirene>SirenLights",
        "wait 2>!sirenBtn>Siren\n", "SetHorn>clip horn", "SirenTaked>sirenBtn", "wait 9>sirenBtn", "SirenEnded>!sirenBtn")]
    [InlineData("", "ChangeGear -1>currentGear 0, direction 1", "wait 1>currentGear 0, direction -1", "ChangeGear 1>direction -1", "wait 1>currentGear 0, direction 1")]
    [InlineData("", "RefuelWithCans>refuelWithCansDialog")]
    [InlineData("", "SetPause true", "RestartGame>scene Driving, timeScale 1, audio paused False")]
    [InlineData("", "SetPause true", "LoadGarage>scene Garage, timeScale 1, audio paused False")]
    [InlineData("", "SetPause true", "LoadMenu>scene Menu, timeScale 1, audio paused False")]
    public void EachButtonAndKeyDoesItsJob(string chosen, params string[] steps)
    {
        // The expected positions follow LayOut: spawn_pos=1 picks the second single-player point,
        // local x 40 under a parent at z 50, which gives (40, 0, 50).
        Start(chosen.Split(" ", StringSplitOptions.RemoveEmptyEntries));
        foreach (string[] step in steps.Select(s => s.Split('>')))
        {
            string screen = Run(step[0]);
            // A step marked "!" passes only when its text is absent, so "!btnGears" requires
            // btnGears to be off the screen.
            Assert.All(step.Skip(1), shown => Assert.True(screen.Contains(shown.TrimStart('!')) != shown.StartsWith('!'), step[0] + " shows " + shown));
        }
    }

    [Fact]
    public void WithoutSpawnPointsTheCarSpawnsAtTheirParent()
    {
        Host.Start();
        // Each pass moves the first child out, so the loop ends when the parent has no children.
        while (Game.singlePlayerSpawnPoints.childCount > 0)
        {
            Game.singlePlayerSpawnPoints.GetChild(0).SetParent(null, false);
        }
        Assert.Contains("car sedan at (0, 0, 50)", Run("wait 0"));
    }

    [Fact]
    public void FreeRideJoinsTheRoomAndSpawnsAtAFreePoint()
    {
        // This is the garage's tuning for the truck, which later shows in the room's player data
        // as "Ann, truck, red".
        PlayerPrefs.SetString("truck", "red");
        Assert.Contains("preloader", Start("game_type=MULTIPLAYER_FREE_RIDE", "car=truck"));
        // Sedan copies carry a car controller, so parking them at multiplayer points 0 and 2, (20,
        // 0, 100) and (60, 0, 100), leaves point 1 at (40, 0, 100) as the only free one.
        foreach (int parked in new[] { 0, 2 })
        {
            Object.Instantiate(ContentSettings.Instance.cars[0].gameModel, Game.multiplayerSpawnPoints.GetChild(parked).position, default);
        }
        Assert.Contains("nicknameUI", Run("wait 0"));
        Assert.Contains("car truck (multiplayer) at (40, 0, 100)", Run("type Ann", "OnNicknameEntered"));
        Assert.Contains("version 1.0, room FREE_RIDE Driving for 8: Ann, truck, red", Run("wait 0"));
        Assert.Contains("multiplayerCanvas, preloader", Run("OnNicknameEntered"));
    }

    [Fact]
    public void FailedJoinsPromptAgainAndDisconnectsLeave()
    {
        Start("game_type=MULTIPLAYER_FREE_RIDE");
        Run("wait 0");
        // With the flag cleared, the stub's Join raises FAIL_TO_JOIN_ROOM in the frame after the
        // command, which is still within this Run.
        PhotonMatchmaker.connected = false;
        Assert.Contains("multiplayerCanvas, nicknameUI, nicknameField, Freight", Run("OnNicknameEntered"));
        PhotonMatchmaker.connected = true;
        Assert.Contains("scene Menu", Run("OnNicknameEntered", "LoadMenu"));
        // The room from the earlier join still exists, but holds no player, because Leave removes
        // the local player.
        Assert.Equal((false, 0), (PhotonMatchmaker.connected, PhotonMatchmaker.rooms.Single().players.Count));
    }

    [Fact]
    public void ResetCarRightsTheCarAtMostOnceInItsDelay()
    {
        Start();
        // The resets come 3, 3 and 5.5 seconds in. The second follows the first with no time
        // between and is ignored; the third comes 2.5 seconds later and is applied.
        foreach (string wait in new[] { "3>(0, 30, 0)", "0>(80, 30, 0)", "2.5>(0, 30, 0)" })
        {
            Game.GetPlayerCar().rotation = Quaternion.Euler(80, 30, 0);
            Assert.Contains("angles " + wait.Split('>')[1], Run("wait " + wait.Split('>')[0], "ResetCar"));
        }
    }

    [Fact]
    public void RefuelTellsWhyNoVideoPlaysRewardsAWatchedOneAndFreightFillsTheTank()
    {
        // Nothing listens on this port yet, so the first request fails and the no-connection
        // dialog shows.
        Environment.SetEnvironmentVariable("http_proxy", "http://127.0.0.1:47391");
        Start();
        Assert.Contains("noConnectionDialog, Freight", Run("ShowRefuelRewardVideo"));
        TcpListener proxy = new(IPAddress.Loopback, 47391);
        proxy.Start();
        // The listener answers one connection with an empty 200 reply, so the request succeeds,
        // yet with no video loaded the no-video dialog shows.
        Task.Run(() => proxy.AcceptSocket().Send("HTTP/1.1 200 OK\r\nContent-Length: 0\r\n\r\n"u8));
        Assert.Contains("noVideoDialog", Run("ShowRefuelRewardVideo"));
        proxy.Stop();
        Game.gasoline.fuel = 45;
        // The first pass disables the controller, and the watched video leaves fuel at 45. The
        // second pass enables it again, and the reward gives min(60, 45 + 20) = 60.
        foreach (string fuel in new[] { "fuel 45", "fuel 60" })
        {
            Game.enabled = !Game.enabled;
            AdsManagerV2.Instance.LoadRewardedVideo();
            Assert.Contains(fuel, Run("ShowRefuelRewardVideo"));
        }
        // At 0.05 per second, 100 seconds burn 5, taking the tank from 60 to 55.
        Game.gasoline.enabled = true;
        Assert.Contains("fuel 55", Run("wait 100"));
        // Completing the freight mission is expected to bring the tank back to its capacity of 60.
        Assert.Contains("fuel 60", Run("OnFreightMissionComplete"));
    }
}
