using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using ProtoBuf.Meta;
using TorneVik.Client.Services;
using TorneVik.Common;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// Each game start reads its files from the one folder PERSISTENT_DATA_PATH names, so the starts run one at a time.
[Collection("game starts")]
public class DeviceAccountTests
{
    [Fact]
    public void ADeviceAccountMadeOnTheServerIsLoggedBackIntoOnTheNextStart()
    {
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", Path.Combine(Path.GetTempPath(), "GameServerTests-" + Guid.NewGuid().ToString("N")));
        using (var server = ServerProcess.Start())
        {
            // A fresh install makes its device account and spends some coins.
            var first = Run(server, GameStart.CreateAccountAndSpend);
            Assert.Equal(new object[] { false, null, true, null }, new[] { first.GetData("loggedIn"), first.GetData("created"), first.GetData("guest"), first.GetData("spent") });

            // The next start finds the account on disk; the server knows it by its secret key.
            var second = Run(server, GameStart.ReloadInventory);
            Assert.Equal(new[] { true, null, first.GetData("id"), 2500 - 300 }, new[] { second.GetData("loggedIn"), second.GetData("reloaded"), second.GetData("id"), second.GetData("coins") });
        }
    }

    /// <summary>One start of the game's client: a fresh app domain, as a new process would be; only the files remain.</summary>
    internal static AppDomain Run(ServerProcess server, CrossAppDomainDelegate start)
    {
        var domain = AppDomain.CreateDomain("start", null, AppDomain.CurrentDomain.SetupInformation);
        domain.SetData("baseUrl", server.BaseUrl);
        domain.DoCallBack(start);
        Assert.True(domain.GetData("failure") == null, domain.GetData("failure") + "\nServer log:\n" + server.Log);
        return domain;
    }
}

/// <summary>The client's part in each start, run inside that start's app domain; it records what it saw there.</summary>
internal static class GameStart
{
    private static UserService Users => Singleton<UserService>.Instance;
    private static InventoryService Inventory => CommonServiceFactory.GetService<InventoryService>();

    public static void CreateAccountAndSpend() => Record(() =>
    {
        Start();
        Set("loggedIn", Users.IsLoggedIn);
        Set("created", Call(done => Users.Create(done))?.Message);
        Set("spent", Call(done => NetworkService.QueueNetworkRequest(Inventory.AdjustInventory("Coins", -300, done)))?.Message);
        WaitForBackgroundWork();
        Set("id", Users.User.Id);
        Set("guest", Users.User.IsGuest);
    });

    public static void ReloadInventory() => Record(() =>
    {
        Start();
        Set("loggedIn", Users.IsLoggedIn);
        Set("reloaded", Call(done => NetworkService.QueueNetworkRequest(Inventory.UpdateInventory(done)))?.Message);
        Set("id", Users.User.Id);
        Set("coins", Inventory.Inventory.Get("Coins").Quantity);
    });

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

    /// <summary>Starts the client as the game's AppManager does: the generated serializer loaded by name, a host behaviour, the flusher, BackgroundWork registered.</summary>
    internal static void Start()
    {
        var model = Activator.CreateInstance("MeldeVex.Client.Serializers", "MeldeVex.Client.Serializers").Unwrap() as TypeModel;
        var host = new GameObject("AppManager").AddComponent<Host>();
        TorneVikServices.Initialize(() => new PhoneInfo(), (string)AppDomain.CurrentDomain.GetData("baseUrl"), model, host);
        host.gameObject.AddComponent<NetworkServiceFlusher>();
        CommonServiceFactory.Register(host.GetComponent<BackgroundWork>());
        CommonServiceFactory.Register<IRandom>(new Dice());
        RunUntil(() => TorneVikServices.IsInitialized);
    }

    internal static Error Call(Action<Action<Error>> call)
    {
        Error result = null;
        var finished = false;
        call(error => { result = error; finished = true; });
        RunUntil(() => finished);
        return result;
    }

    private static void WaitForBackgroundWork()
    {
        var done = false;
        CommonServiceFactory.GetService<BackgroundWork>().ScheduleBackgroundWork(() => { }, () => done = true);
        RunUntil(() => done);
    }

    /// <summary>Runs engine frames until done says so.</summary>
    private static void RunUntil(Func<bool> done)
    {
        var clock = Stopwatch.StartNew();
        while (!done())
        {
            if (clock.Elapsed.TotalSeconds > 20) throw new TimeoutException("the client did not finish in time");
            Engine.RunFrame();
            Thread.Sleep(1);
        }
    }

    private class Dice : IRandom
    {
        public System.Random Random { get; } = new System.Random();
    }

    private class Host : MonoBehaviour
    {
    }

    private class PhoneInfo : DeviceInfo
    {
        public PhoneInfo()
        {
            Bundle = "tests";
            Version = "1.2.0";
            Platform = Platform.Android;
            OS = "Android OS 9";
            Device = "Test Phone 5";
            Locale = "en-US";
        }
    }
}

/// <summary>The server program, started on a free port of 127.0.0.1 as its own process.</summary>
internal sealed class ServerProcess : IDisposable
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
        var process = Process.Start(new ProcessStartInfo("mono", $"\"{exe}\" --port {port}")
        {
            UseShellExecute = false,
            RedirectStandardOutput = true
        });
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
