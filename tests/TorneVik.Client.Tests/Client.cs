using System;
using System.Diagnostics;
using System.IO;
using System.Threading;
using ProtoBuf.Meta;
using TorneVik.Client.Services;
using TorneVik.Common;
using UnityEngine;
using UnityEngine.StandIn;
using Xunit;

// The client keeps its state in statics, as in the game: one client for the whole run, one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the client once, as the game's start does (the generated serializer, a host
/// behaviour, the end-of-frame flusher, the BackgroundWork registration), against a TestServer.
/// </summary>
internal static class Client
{
    public const float TimeoutSeconds = 5f;

    /// <summary>The engine's persistent data folder; a restarted client (another app domain) finds it again.</summary>
    public static readonly string DataPath = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH")
        ?? Path.Combine(Path.GetTempPath(), "TorneVikClientTests-" + Guid.NewGuid().ToString("N"));

    public static readonly TypeModel Model;
    public static readonly TestServer Server;
    public static readonly BackgroundWork BackgroundWork;

    /// <summary>Starts the client (once per app domain).</summary>
    public static void Start()
    {
    }

    static Client()
    {
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", DataPath);
        // Loaded the way the game's start loads it: the serializer 001 generates, by assembly and type name.
        Model = (TypeModel)Activator.CreateInstance("MeldeVex.Client.Serializers", "MeldeVex.Client.Serializers").Unwrap();
        Server = new TestServer(Model);

        var host = new GameObject("Client").AddComponent<ClientHost>();
        TorneVikServices.Initialize(() => new TestDeviceInfo(), Server.BaseUrl, Model, host, timeout: TimeoutSeconds);
        host.gameObject.AddComponent<NetworkServiceFlusher>();
        BackgroundWork = host.GetComponent<BackgroundWork>();
        CommonServiceFactory.Register(BackgroundWork);
        CommonServiceFactory.Register<IRandom>(new RandomSource());
        RunUntil(() => TorneVikServices.IsInitialized);
    }

    /// <summary>Runs engine frames until done says so; fails the test after a while.</summary>
    public static void RunUntil(Func<bool> done, float seconds = 10f)
    {
        var clock = Stopwatch.StartNew();
        while (!done())
        {
            Assert.True(clock.Elapsed.TotalSeconds < seconds, "the client did not finish in time");
            Engine.RunFrame();
            Thread.Sleep(1);
        }
    }

    /// <summary>Runs frames until every job queued on the worker so far, disk writes included, has run.</summary>
    public static void WaitForBackgroundWork()
    {
        var done = false;
        BackgroundWork.ScheduleBackgroundWork(() => { }, () => done = true);
        RunUntil(() => done);
    }
}

internal class RandomSource : IRandom
{
    public System.Random Random { get; } = new System.Random();
}

internal class ClientHost : MonoBehaviour
{
}

internal class TestDeviceInfo : DeviceInfo
{
    public TestDeviceInfo()
    {
        Bundle = "tests";
        Game = 18;
        Version = "1.2.0";
        Platform = Platform.Android;
        OS = "test-os";
        Device = "test-device";
        Locale = "en-US";
    }
}
