namespace Cymetec
{
    // The batch files of every platform live in the application's persistent data folder, as
    // FileBasedEventBatchRepository keeps them; each platform's analytics service names its own.

    public class DesktopEventBatchRepository : FileBasedEventBatchRepository
    {
    }

    public class iOSEventBatchRepository : FileBasedEventBatchRepository
    {
    }

    public class AndroidEventBatchRepository : FileBasedEventBatchRepository
    {
    }
}
