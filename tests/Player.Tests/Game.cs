using System;
using System.IO;
using Xunit;

/// <summary>The tests of the player's jobs share one game: one server program and one account, whose first start
/// (the pre-show tutorial, played through) is made once; each job's test starts the player again on its data.</summary>
[CollectionDefinition("Game")]
public class GameCollection : ICollectionFixture<Game>
{
}

public sealed class Game : IDisposable
{
    public Game()
    {
        DataPath = Path.Combine(Path.GetTempPath(), "PlayerTests-" + Guid.NewGuid().ToString("N"));
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", DataPath);
        Server = ServerProcess.Start();
        Environment.SetEnvironmentVariable("GAME_SERVER_URL", Server.BaseUrl);
        Environment.SetEnvironmentVariable("CYMETEC_URL", Server.BaseUrl + "/cymetec");
        First = Run(Starts.First);
    }

    public ServerProcess Server { get; }

    /// <summary>The account's data folder.</summary>
    public string DataPath { get; }

    /// <summary>The first start, which played the tutorial and made the account.</summary>
    public AppDomain First { get; }

    /// <summary>One start of the player: a fresh app domain, as a new process would be; only the files remain.</summary>
    public AppDomain Run(CrossAppDomainDelegate start)
    {
        var domain = AppDomain.CreateDomain("start", null, AppDomain.CurrentDomain.SetupInformation);
        domain.DoCallBack(start);
        Assert.True(domain.GetData("failure") == null, domain.GetData("failure") + "\nServer log:\n" + Server.Log);
        return domain;
    }

    public void Dispose() => Server.Dispose();
}
