/*
 * Returns a logger, optionally by name; the name is null when omitted.
 */
namespace TorneVik.Common
{
    public interface ILoggerFactory
    {
        ILogger GetLogger( string name = null );
    }
}
