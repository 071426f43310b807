/*
 * Routes the ILogger interface to WoFDebug. The factory returns one shared logger for every name,
 * and Fatal and Error go to LogError, Warn to LogWarning, and every other level to Log.
 */
using TorneVik.Common;

public class WofDebugFactory : ILoggerFactory
{
    private static readonly WofLogger Logger = new WofLogger();

    public ILogger GetLogger(string name = null)
    {
        return Logger;
    }
}

public class WofLogger : ILogger
{
	public bool IsEnabled( LogLevel level )
	{
		// Reports every level as disabled, although Log still writes whatever it is given.
		return false;
	}

    public void Log(LogLevel level, string message)
    {
        switch (level)
        {
            case LogLevel.Fatal:
            case LogLevel.Error:
                WoFDebug.LogError(message);
                return;
            case LogLevel.Warn:
                WoFDebug.LogWarning(message);
                return;
            default:
                WoFDebug.Log(message);
                return;
        }
    }
}
