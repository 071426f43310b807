/*
 * Log levels in ascending severity, Trace at 0 to Fatal at 5, so numeric comparison orders them.
 */
namespace TorneVik.Common
{
    public enum LogLevel
    {
            Trace,
            Debug,
            Info,
            Warn,
            Error,
            Fatal
    }
}
