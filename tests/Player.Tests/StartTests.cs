using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using MeldeVex.Client.Assets.Scripts.Components.WorldTourMenu.NewMenu;
using MeldeVex.Client.Assets.Scripts.Constants;
using MeldeVex.Client.Assets.Scripts.Managers;
using MeldeVex.Client.Assets.Scripts.Services.Users;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

[Collection("Game")]
public class StartTests
{
    private readonly Game _game;

    public StartTests(Game game) => _game = game;

    [Fact]
    public void AFirstStartMakesADeviceAccountAndReachesTheMapAndTheNextStartLogsBackIntoIt()
    {
        // A fresh install plays the pre-show tutorial with no account; where it ends, the account is made.
        var first = _game.First;
        Assert.Equal(new object[] { "TutorialShow", false, true }, new[] { first.GetData("before"), first.GetData("loggedInBefore"), first.GetData("map") });

        // The next start finds the account and goes to the map without the tutorial.
        var second = _game.Run(Starts.Next);
        Assert.Equal(new[] { null, true, first.GetData("id") }, new[] { second.GetData("tutorial"), second.GetData("map"), second.GetData("id") });
    }
}

/// <summary>The player's starts, run inside each start's app domain; each records what it saw there.</summary>
internal static class Starts
{
    public static void First() => Record(() =>
    {
        Player.Program.Start();
        RunUntil(() => Player.Program.GameState == GameManager.States.TutorialShow);
        Set("before", Player.Program.GameState);
        Set("loggedInBefore", UserService.Instance.IsLoggedIn);

        // The pre-show, played as a person would: the wheel spins itself, a wrong letter, the bots' turns, a spin and
        // a right letter, the pass the tutorial asks for, then the puzzle solved; where it ends, the account is made.
        foreach (var touch in new[] { "T", "SPIN", "M", "PASS", "SOLVE" }) Touch(touch);
        var board = Player.Touches.OnScreen().Where(t => t.View == "BoardView").Select(t => t.Text).ToList();
        var answer = TutorialSettings.StandardRoundTutorial.Puzzle.Answer;
        foreach (var letter in answer.Where((letter, i) => board[i] == "_")) Touch(letter.ToString());
        Touch("SOLVE");
        RunUntil(MapIsOpen);
        Set("map", true);
        Set("id", UserService.Instance.DeviceUserDtoId);
        Player.Touches.Execute("quit");
    });

    public static void Next() => Record(() =>
    {
        Player.Program.Start();
        RunUntil(() => Player.Program.GameState == GameManager.States.TutorialShow || MapIsOpen());
        if (Player.Program.GameState == GameManager.States.TutorialShow) Set("tutorial", true);
        else Set("map", true);
        Set("id", UserService.Instance.DeviceUserDtoId);
        Player.Touches.Execute("quit");
    });

    /// <summary>Starts the player on the account and runs it until the world tour map is open, where each job begins.</summary>
    internal static void OpenMap()
    {
        Player.Program.Start();
        RunUntil(MapIsOpen);
        // Until its intro has been shown on the device, the map's prompts open with the special destination's intro
        // popup (it hides the header): it is closed, as a person would.
        var intro = TorneVik.Client.Services.DiskBasedCache.Get<MeldeVex.Client.Assets.Scripts.Components.SpecialDestination.Models.SpecialDestinationPopupTriggerModel>(MeldeVex.Client.Assets.Scripts.Infrastructure.WheelCacheKeys.SpecialDestinationPopupTriggerModel);
        if (intro != null && intro.IsShownIntroPopup) return;
        var clock = Stopwatch.StartNew();
        RunUntil(() => Player.Touches.OnScreen().Any(t => t.View == "SpecialDestinationIntroPopupView" && t.Object.name == "_cancelButton") || clock.Elapsed.TotalSeconds > 8);
        if (!Player.Touches.OnScreen().Any(t => t.View == "SpecialDestinationIntroPopupView" && t.Object.name == "_cancelButton")) return;
        var shown = Stopwatch.StartNew();
        RunUntil(() => shown.Elapsed.TotalSeconds > 1.5);
        Player.Touches.Click(Player.Touches.OnScreen().First(t => t.View == "SpecialDestinationIntroPopupView" && t.Object.name == "_cancelButton").Object);
        RunUntil(() => Player.Touches.OnScreen().Any(t => t.View == "PlayerHeaderView"));
    }

    internal static bool MapIsOpen() => GameManager.Instance.IsInWorldTourMenu && UnityEngine.Object.FindObjectsOfType<WorldTourMenuUIView>().Any();

    /// <summary>The exceptions the game logs from now on, each added as it is logged.</summary>
    internal static System.Collections.Generic.List<string> Exceptions()
    {
        var exceptions = new System.Collections.Generic.List<string>();
        Application.logMessageReceived += (message, trace, type) => { if (type == LogType.Exception) exceptions.Add(message); };
        return exceptions;
    }

    internal static void Set(string name, object value) => AppDomain.CurrentDomain.SetData(name, value);

    internal static void Record(Action start)
    {
        try
        {
            start();
        }
        catch (Exception e)
        {
            Set("failure", e.ToString());
        }
    }

    /// <summary>Touches the button with this text once it is on screen and has been there a moment, as a person would.</summary>
    internal static void Touch(string text)
    {
        RunUntil(() => Player.Touches.OnScreen().Any(t => t.Kind == "button" && t.Text == text));
        var shown = Stopwatch.StartNew();
        RunUntil(() => shown.Elapsed.TotalSeconds > 1.5);
        Player.Touches.Execute("click " + text);
    }

    /// <summary>Runs engine frames until done says so.</summary>
    internal static void RunUntil(Func<bool> done)
    {
        var clock = Stopwatch.StartNew();
        while (!done())
        {
            if (clock.Elapsed.TotalSeconds > 90) throw new TimeoutException("the game did not get there in time; state " + Player.Program.GameState);
            Engine.RunFrame();
            Thread.Sleep(1);
        }
    }
}

/// <summary>The server program, started on a free port of 127.0.0.1 as its own process.</summary>
public sealed class ServerProcess : IDisposable
{
    private readonly Process _process;
    private readonly System.Text.StringBuilder _log = new System.Text.StringBuilder();

    private ServerProcess(Process process, int port)
    {
        _process = process;
        BaseUrl = $"http://127.0.0.1:{port}";
    }

    public string BaseUrl { get; }

    public static ServerProcess Start()
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        var port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();

        var exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "GameServer.exe");
        var process = Process.Start(new ProcessStartInfo("mono", $"\"{exe}\" --port {port}") { UseShellExecute = false, RedirectStandardOutput = true });
        var server = new ServerProcess(process, port);
        var listening = new ManualResetEventSlim();
        process.OutputDataReceived += (sender, e) =>
        {
            lock (server._log) server._log.AppendLine(e.Data);
            if (e.Data != null && e.Data.Contains(server.BaseUrl)) listening.Set();
        };
        process.BeginOutputReadLine();
        Assert.True(listening.Wait(TimeSpan.FromSeconds(30)), "the server did not start: " + server.Log);
        return server;
    }

    /// <summary>What the server printed so far.</summary>
    public string Log
    {
        get { lock (_log) return _log.ToString(); }
    }

    public void Dispose()
    {
        if (!_process.HasExited) _process.Kill();
        _process.Dispose();
    }
}
