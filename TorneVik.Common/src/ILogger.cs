/*
 * Logger contract with a per-level enabled check and a method writing a message at a level.
 */
namespace TorneVik.Common
{
    public interface ILogger
    {
        bool IsEnabled( LogLevel level );
        void Log( LogLevel level, string message );
    }
}
