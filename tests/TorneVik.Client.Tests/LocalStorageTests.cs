/*
 * Checks that SaveDataAsync writes the bytes as they were when it was called, even though the
 * caller overwrites the buffer before the queued write runs.
 */
using System.IO;
using System.Threading;
using TorneVik.Client.Services;
using Xunit;

public class LocalStorageTests
{
    [Fact]
    public void SaveDataAsyncWritesTheBytesItWasHanded_ThoughTheCallerRefillsTheBufferAtOnce()
    {
        Client.Start();
        var path = Path.GetTempFileName();
        var earlierJob = new ManualResetEventSlim();
        // This job keeps the worker busy for up to five seconds, so the save waits behind it until
        // after buffer[0] changes.
        Client.BackgroundWork.ScheduleBackgroundWork(() => earlierJob.Wait(5000));
        var buffer = new byte[] { 1, 2, 3 };

        LocalStorage.SaveDataAsync(path, buffer, null);
        buffer[0] = 9;
        earlierJob.Set();

        byte[] saved = null;
        LocalStorage.GetDataAsync(path, bytes => saved = bytes);
        Client.RunUntil(() => saved != null);
        File.Delete(path);
        Assert.Equal(new byte[] { 1, 2, 3 }, saved);
    }
}
