using System.Collections.Generic;

namespace TorneVik.Client.Services
{
    /// <summary>
    /// Maps a route key (as NetworkRequestFactory names it) to the path segment sent to the server.
    /// A key without an override is its own path.
    /// </summary>
    public class NetworkingRoutes
    {
        public static NetworkingRoutes DefaultRoutes { get; } = new NetworkingRoutes();

        private readonly Dictionary<string, string> _overrides;

        public NetworkingRoutes(Dictionary<string, string> overrides = null)
        {
            _overrides = overrides ?? new Dictionary<string, string>();
        }

        public string this[string key]
        {
            get
            {
                string route;
                return _overrides.TryGetValue(key, out route) ? route : key;
            }
        }
    }
}
