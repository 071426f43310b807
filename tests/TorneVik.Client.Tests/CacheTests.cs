using System;
using TorneVik.Client.Services;
using Xunit;

public class CacheTests
{
    private static readonly CacheKey Key = new CacheKey("RestartCheck", 1);

    [Fact]
    public void TheLocalCacheKeepsAValueAcrossARestart()
    {
        Client.Start();
        DiskBasedCache.Set(Key, new ResponseVersion("v42"));
        Client.WaitForBackgroundWork();

        // The restarted game: a fresh app domain, so every static starts over; only the files remain.
        var restarted = AppDomain.CreateDomain("restarted", null, AppDomain.CurrentDomain.SetupInformation);
        restarted.DoCallBack(ReadAfterRestart);
        Assert.Equal("v42", restarted.GetData("value"));
    }

    private static void ReadAfterRestart()
    {
        Client.Start();
        AppDomain.CurrentDomain.SetData("value", DiskBasedCache.Get<ResponseVersion>(Key)?.Value);
    }
}
