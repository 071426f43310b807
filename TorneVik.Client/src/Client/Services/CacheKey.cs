/*
 * Builds cache key strings as "key.version", or "namespace.key.version" for the internal keys, and
 * compares keys by that string alone.
 */
namespace TorneVik.Client.Services
{
    public sealed class CacheKey
    {
        private const string AppNamespace = "TorneVik.Services";

        public string Key { get; }

        internal CacheKey(string appNamespace, string key, int version)
        {
            Key = $"{appNamespace}.{key}.{version}";
        }

        public CacheKey(string key, int version)
        {
            Key = $"{key}.{version}";
        }

        /// <summary>
        /// Internal keys carry the namespace prefix, so UserKey here is "TorneVik.Services.User.0"
        /// and never equals CacheKeys.UserKey, whose string is "User.1".
        /// </summary>
        internal static readonly CacheKey UserKey = new CacheKey(AppNamespace, "User", 0);
        internal static readonly CacheKey AppDataId = new CacheKey(AppNamespace, "AppDataId", 0);

        public override int GetHashCode()
        {
            return Key.GetHashCode();
        }

        public override bool Equals(object obj)
        {
            var cacheKey = obj as CacheKey;
            return cacheKey != null && Key == cacheKey.Key;
        }

        public override string ToString()
        {
            return Key;
        }
    }
}
